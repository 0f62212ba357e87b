/*
 * Serves requests from the GST pages of one session-backed page, keyed by the client code held in
 * Session["GstCodeNo"]. Company logos are saved, read back and deleted through usp_EW_gst_pinfo,
 * with copies written under ~/BrineVik/Format. Some work spans two requests and needs them in
 * order: set_datainsessionQRMP stores one posted table per call under
 * Session["QRMP_S1".."QRMP_S6"], and print_QRMP_selfAssesment reads and then removes them;
 * setCodeNoSelect leaves a code list that GetData_BulkMail2a uses once and removes. Other methods
 * return reports as RTF text, base64 PDF, a PDF download or JSON, and most end the response
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data;
using System.IO;
using EvraNia;
using EvraNia.Function;
using GstReporting;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Text;
using System.Net.Mail;
using EvraNia.CommFunctions;
using System.Data.OleDb;
using System.Data.Common;
using System.Web.UI;
using ImportExportLibrary;

using System.Collections.Specialized;
using GSTExtLib;
using Newtonsoft.Json;
using EvraNia.CoMailer;
using GSTRJson;
using Newtonsoft.Json.Linq;
using System.Globalization;
using System.Dynamic;
using co_rtfpdf;
using System.Xml;
public partial class BrineVik_AjaxSendmailgst : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{







    /// <summary>
    /// Returns true when the error text saved under Session["sMailSendingErr"] holds one of two
    /// SMTP failure messages: the server wanting a secure or authenticated connection, or the
    /// server being unreachable. With no saved text it returns false.
    /// </summary>
    private bool check_mailerror()
    {
        /*
         * The SMTP server requires a secure connection or the client was not authenticated.
         * 
         * Unable to connect to the remote server
         */
        bool errstatus = false;
        string err1 = "The SMTP server requires a secure connection or the client was not authenticated.";
        string err2 = "Unable to connect to the remote server";
        string errmsg = "";
        // A missing session entry counts the same as an empty one, and the search is skipped.
        if (Session["sMailSendingErr"] != null)
            errmsg = Session["sMailSendingErr"].ToString();
        if (errmsg != "")
        {
            if (errmsg.IndexOf(err1) > 0 || errmsg.IndexOf(err2) > 0)
                errstatus = true;
        }
        return errstatus;
    }

    /// <summary>
    /// Reads the stored logo for the session's company, writes it under ~/BrineVik/Format as
    /// "&lt;code&gt;_&lt;name&gt;" and answers with its relative URL; an empty first column or a
    /// non-image file name answers with an empty body.
    /// </summary>
    private void GetCompanyLogo()
    {
        // With no client code in session the empty string is sent as @Codeno.
        string code = "";
        if (Session["GstCodeNo"] != null)
            code = Session["GstCodeNo"].ToString();

        EvraNia.Function.Function objfunc = new EvraNia.Function.Function();
        Database db = objfunc.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCmd;
        // QType 6 of usp_EW_gst_pinfo returns the stored logo, read from the CmpLogo and
        // CmpLogoName columns of the first row.
        dbCmd = db.GetStoredProcCommand("usp_EW_gst_pinfo");
        db.AddInParameter(dbCmd, "@QType", DbType.Int16, 6);
        db.AddInParameter(dbCmd, "@Codeno", DbType.String, code);
        DataSet dset = new dataConnSQLGST().FillDataset(db, 99, 0, dbCmd);
        byte[] logo = null;
        string logo_name = "";
        // An empty first column means no logo is stored. Response.End stops the request here, so
        // the file write below never runs with a null byte array.
        if (dset.Tables[0].Rows[0][0].ToString() == "")
        {
            Response.Write("");
            Response.End();
        }
        else
        {
            logo = (byte[])dset.Tables[0].Rows[0]["CmpLogo"];
            // Path.GetFileName drops any folder part of the stored name, so the file is written
            // straight into the Format folder.
            logo_name = Path.GetFileName(dset.Tables[0].Rows[0]["CmpLogoName"].ToString());
            if (!IsImageFileName(logo_name))
            {
                Response.Write("");
                Response.End();
            }
        }
        // For example, code "C01" with stored name "logo.png" is written as Format/C01_logo.png,
        // and the browser gets "../BrineVik/Format/C01_logo.png" back.
        string fname = code + "_" + logo_name;
        string filePath = Server.MapPath("~/BrineVik/Format");
        filePath = Path.Combine(filePath, fname);
        File.WriteAllBytes(filePath, logo);
        Response.Write("../BrineVik/Format/" + fname);
        Response.End();
    }

    /// <summary>
    /// Runs QType 7 of usp_EW_gst_pinfo for the session's client and writes back the number that
    /// ExecuteNonQuery returns. Unlike the other handlers it does not call Response.End.
    /// </summary>
    private void DeleteCompanyLogo()
    {

        string code = "";
        if (Session["GstCodeNo"] != null)
            code = Session["GstCodeNo"].ToString();

        EvraNia.Function.Function objfunc = new EvraNia.Function.Function();
        Database db = objfunc.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCmd;
        dbCmd = db.GetStoredProcCommand("usp_EW_gst_pinfo");
        db.AddInParameter(dbCmd, "@QType", DbType.Int16, 7);
        db.AddInParameter(dbCmd, "@Codeno", DbType.String, code);
        int result = new dataConnSQLGST().ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, dbCmd);
        Response.Write(result.ToString());
    }

    /// <summary>
    /// Checks the upload's size and type, saves the first uploaded file to disk, stores its bytes
    /// and name with SaveFileDetail and answers with the file's relative URL. Errors come back as
    /// text starting with "error@".
    /// </summary>
    private void SaveCompanyLogo()
    {
        NameValueCollection nvc2 = new NameValueCollection((Request.Params));
        int filecount = Request.Files.Count;
        // The size check runs only when the request carries "maxlength". "maxlengthin" then gives
        // the unit.
        if (nvc2["maxlength"] != null)
        {
            int len = (int)Convert.ToInt16(nvc2["maxlength"]);
            double size = 0;
            double dval = 0;
            for (int i = 0; i < filecount; i++)
            {
                dval = Request.Files[i].ContentLength;
                size = 0;
                // KB is kept as a fraction, while MB is rounded to a whole number. For example,
                // 1,600,000 bytes is 1562.5 KB, which exceeds a 1500 KB limit. In MB it is 1.53,
                // rounded to 2, which exceeds a 1 MB limit. Any other unit leaves size at 0, so
                // nothing is rejected.
                switch (nvc2["maxlengthin"].ToUpper())
                {
                    case "KB":
                        size = Math.Round(dval) / 1024;
                        break;
                    case "MB":
                        size = Math.Round((Math.Round(dval) / 1024) / 1024);
                        break;
                }
                // Response.End stops the request at the first file that is too large.
                if (size > len)
                {
                    Response.Clear();
                    Response.Write("error@Attachment size should be less than or equal to " + len + " " + nvc2["maxlengthin"].ToUpper());
                    Response.End();
                }
            }
        }
        string code = "";
        if (Session["GstCodeNo"] != null)
            code = Session["GstCodeNo"].ToString();
        int AssYear = (int)Convert.ToInt16(Request.QueryString["AssYear"]);

        FileInfo fi = new FileInfo(Request.Files[0].FileName);
        string fullname = Request.Files[0].FileName;
        Response.Clear();
        // The check goes by the MIME type mapped from the file's extension, as IsImageFileName
        // does.
        if (!IsImageFileName(fullname))
        {
            Response.Write("error@Only image files can be uploaded as logo");
            Response.End();
        }

        // The year runs straight into the file name with no separator. For example, code "C01",
        // year 2023 and "logo.png" give "C01_2023logo.png". The database gets only "logo.png", so
        // GetCompanyLogo later writes it as "C01_logo.png".
        string fname = code + "_" + AssYear + System.IO.Path.GetFileName(fullname);
        string filePath = Server.MapPath("~/BrineVik/Format");
        filePath = Path.Combine(filePath, fname);

        // The file is saved first and then read back from disk, so the database gets exactly the
        // bytes that were written.
        Request.Files[0].SaveAs(filePath);
        byte[] logo = File.ReadAllBytes(filePath);
        SaveFileDetail(code, AssYear, System.IO.Path.GetFileName(fullname), logo);
        Response.Write("../BrineVik/Format/" + fname);
        Response.End();
    }

    private static bool IsImageFileName(string fileName)
    {
        string mime = MimeMapping.GetMimeMapping(fileName ?? "");
        return mime.StartsWith("image/", StringComparison.OrdinalIgnoreCase)
            && !mime.StartsWith("image/svg", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// QType 5 of usp_EW_gst_pinfo stores the logo bytes and the bare file name for the client
    /// code.
    /// </summary>
    private void SaveFileDetail(string codeno, int AssYear, string FileNm, byte[] CmpLogo)
    {
        EvraNia.Function.Function objfunc = new EvraNia.Function.Function();
        Database db;
        db = objfunc.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCmd;
        dbCmd = db.GetStoredProcCommand("usp_EW_gst_pinfo");
        db.AddInParameter(dbCmd, "@QType", DbType.Int16, 5);
        db.AddInParameter(dbCmd, "@Codeno", DbType.String, codeno);
        db.AddInParameter(dbCmd, "@CmpLogo", DbType.Binary, CmpLogo);
        db.AddInParameter(dbCmd, "@CmpLogoName", DbType.String, FileNm);
        new dataConnSQLGST().ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, dbCmd);
    }

    /// <summary>
    /// Builds the QRMP self-assessment report from the six tables placed in session by
    /// set_datainsessionQRMP. It then returns the report as RTF text, mails it as a PDF, or returns
    /// it as base64 PDF, depending on the pdfflag and sendmail query values.
    /// </summary>
    private void print_QRMP_selfAssesment()
    {
        string strDoc = "";
        GstReporting.GstPrintReport gstPrint = new GstReporting.GstPrintReport();
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        // For example, AssYear 2023 gives "F.Y.:2023-2024", which is used in the mail subject.
        string sYrName = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);

        string Codeno = Session["GstCodeNo"].ToString();
        string period = "";
        if (Request.QueryString["period"] != null)
        {
            period = Request.QueryString["period"].ToString().Trim();
        }
        string mact = "";
        if (Request.QueryString["mact"] != null)
        {
            mact = Request.QueryString["mact"].ToString().Trim();
        }
        string fmtTrail = "";

        // Each table must have been posted beforehand under its number. A missing one is passed to
        // the report as null.
        DataTable dtQS1 = (DataTable)Session["QRMP_S1"];
        DataTable dtQS2 = (DataTable)Session["QRMP_S2"];
        DataTable dtQS3 = (DataTable)Session["QRMP_S3"];
        DataTable dtQS4 = (DataTable)Session["QRMP_S4"];
        DataTable dtQS5 = (DataTable)Session["QRMP_S5"];
        DataTable dtQS6 = (DataTable)Session["QRMP_S6"];

        EvraNia.Coffice objfn = new EvraNia.Coffice();
        DataRow drDetail;
        drDetail = objfn.GetClientDetailDro("Name", Codeno, 0);

        string client_name = drDetail["Name"].ToString();
        string GSTIN = drDetail["GSTIN"].ToString();
        string tradename = get_TradeName();
        client_name = client_name + " (" + GSTIN + ")";
        gstPrint.setmact = mact;
        // The report uses the clt.rtf template under WordReport. The session tables are then
        // dropped, so every new print needs all of its tables posted again.
        strDoc = gstPrint.print_QRMP_selfAss(Server.MapPath(".\\WordReport") + "\\clt.rtf", fmtTrail, client_name, AssYear, period, dtQS1, dtQS2, dtQS3, dtQS4, dtQS5, dtQS6, tradename);
        //'------ Remove session of report data
        if (Session["QRMP_S1"] != null) { Session.Remove("QRMP_S1"); }
        if (Session["QRMP_S2"] != null) { Session.Remove("QRMP_S2"); }
        if (Session["QRMP_S3"] != null) { Session.Remove("QRMP_S3"); }
        if (Session["QRMP_S4"] != null) { Session.Remove("QRMP_S4"); }
        if (Session["QRMP_S5"] != null) { Session.Remove("QRMP_S5"); }
        if (Session["QRMP_S6"] != null) { Session.Remove("QRMP_S6"); }
        //---- End of removing session

        string pdfflag = "";
        if (Request.QueryString["pdfflag"] != null)
        {
            pdfflag = Request.QueryString["pdfflag"].ToString();
        }
        string sMail = "";
        if (Request.QueryString["sendmail"] != null)
        {
            sMail = Request.QueryString["sendmail"].ToString();
        }

        // An empty or "0" pdfflag together with an empty or "0" sendmail returns plain RTF. The
        // text is also stored as Session["sRtfVal"] with the name clt.rtf for later use.
        if (pdfflag == "" || pdfflag == "0")
        {
            if (sMail == "" || sMail == "0")
            {
                Session["sFilename"] = "clt.rtf";
                Session["sRtfVal"] = strDoc;
                Response.Clear();
                Response.Write(strDoc);
                Response.End();
            }
            else
            {
                // For mail, the RTF is converted to a PDF attachment. The MailUtil is placed in
                // Session["Co_Mail"] before Redirect sends the user on to the self-assessment
                // page.
                byte[] pdfBuffer = co_rtf2pdf.Convert(strDoc);
                EvraNia.CoMailer.MailUtil objutil = new MailUtil(Codeno);
                objutil.Subject = getCompname(Codeno) + " : Please find QRMP-Self Assessment for " + sYrName;
                objutil.Header = "Dear Sir/Madam,";
                string Body;
                Body = " Please Check ";
                objutil.Body = Body;
                objutil.Footer = "By BrineVik";
                objutil.AddFile(pdfBuffer, "QRMP_selfAssesment.pdf");
                objutil.MailFrom = "BrineVik";
                Session["Co_Mail"] = objutil;
                objutil.Redirect("~/BrineVik/Gstr3B_SelfAssessment.htm", "~/BrineVik/Gstr3B_SelfAssessment.htm", -1, "");
            }
        }
        else
        {
            byte[] pdfBuffer;
            pdfBuffer = co_rtf2pdf.Convert(strDoc);
            // Both branches write the same base64 PDF. When UtilInstal is not "1", the PDF bytes
            // also replace any RTF text held in Session["sRtfVal"].
            if (UtilInstal == "1")
            {
                Response.Clear();
                Response.Write(Convert.ToBase64String(pdfBuffer));
                Response.End();
            }
            else
            {
                Session["sRtfVal"] = pdfBuffer;
                Response.Clear();
                Response.Write(Convert.ToBase64String(pdfBuffer));
                Response.End();
            }
        }


    }

    /// <summary>
    /// Reads the whole request body as a JSON array of rows and turns it into a DataTable. It
    /// stores the table as Session["QRMP_S"+tblno], where tblno comes from the posted form.
    /// print_QRMP_selfAssesment reads numbers 1 to 6.
    /// </summary>
    private void set_datainsessionQRMP()
    {
        string jsonData;
        using (Stream receiveStream = Request.InputStream)
        using (StreamReader sr = new StreamReader(receiveStream))
        {
            jsonData = sr.ReadToEnd();
        }

        DataTable dt = (DataTable)JsonConvert.DeserializeObject(jsonData, typeof(DataTable));
        // Convert.ToByte throws for values outside 0 to 255 and for text that is not a number.
        byte tblno = Convert.ToByte(formData["tblno"]);
        Session["QRMP_S" + tblno.ToString()] = dt;
    }

    /// <summary>
    /// Makes the per-client file name "WGst_&lt;last part of address&gt;.txt", creates or empties
    /// that file relative to the current request path, and returns the bare name.
    /// </summary>
    private string WFileName()
    {
        string sfn = "WGst_" + get_REMOTE_ADDR() + ".txt";
        File.WriteAllText(HttpContext.Current.Server.MapPath(sfn), "");
        return sfn;
    }

    private string get_REMOTE_ADDR()
    {
        string ip_addr = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
        string lastSect = "";
        string[] strarr = null;
        // Dots are checked first, so an address that contains both dots and colons is split on
        // dots.
        if ((ip_addr.Contains(".")))
        {
            strarr = ip_addr.Split(new char[] { '.' });
            lastSect = strarr[strarr.Length - 1].ToString();
        }
        else if ((ip_addr.Contains(":")))
        {
            strarr = ip_addr.Split(new char[] { ':' });
            lastSect = strarr[strarr.Length - 1].ToString();
        }
        else
        {
            lastSect = ip_addr;
        }

        return lastSect;
    }

    /// <summary>
    /// Each read clears the per-client file in the site root and returns a path of the same name
    /// under the BrineVik folder.
    /// </summary>
    private string WFilePath
    {
        get
        {
            string basepath = HttpContext.Current.Server.MapPath("~/");
            basepath = Path.Combine(basepath, "BrineVik");
            basepath = Path.Combine(basepath, WFileName());
            return basepath;
        }
    }
    /// <summary>
    /// Each call goes through WFilePath, so the file is emptied before the value is written. Any
    /// error while writing is ignored.
    /// </summary>
    private void WriteWfile(string sValue)
    {
        try
        {
            File.WriteAllText(WFilePath, sValue);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Returns the distinct parties (GSTIN, name, email) found by the GSTR-2A reconciliation
    /// procedure as JSON, in the form {"status":"success","data":{"GSTR2A":[...]}}. Any exception
    /// is turned into a "failed" status that carries a simplified message.
    /// </summary>
    private void Reconciliation_SummaryPartyWise()
    {
        string jSonStr = "";
        try
        {
            // year and period must parse as integers, or the catch below produces the failed
            // response.
            int AssYear = int.Parse(formData["year"]);
            int period = int.Parse(formData["period"]);
            string opttype = formData["type"];
            string optnture = formData["nature"];
            string optfltr = formData["filter"];
            DataSet ds = new DataSet();
            string ReconsType = "";
            string InterPeriodOption = "0";
            if (formData["ReportId"] != null) { ReconsType = formData["ReportId"].ToString(); }
            if (formData["InterPeriodOption"] != null) { InterPeriodOption = formData["InterPeriodOption"].ToString(); }
            string codeno = "";
            if (Session["GstCodeNo"] != null)
                codeno = Session["GstCodeNo"].ToString();
            int pFrom = 0;
            int pTo = 0;
            // A pFrom or pTo that is absent or does not parse as a number stays 0.
            if (formData["pFrom"] != null)
            {
                try
                {
                    pFrom = int.Parse(formData["pFrom"]);
                }
                catch
                {

                }
            }
            if (formData["pTo"] != null)
            {
                try
                {
                    pTo = int.Parse(formData["pTo"]);
                }
                catch
                {

                }
            }
            // The parameter names, separated by "~", are paired in order with the values that
            // follow. The first value, "period", goes to @action.
            ds = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, AssYear).FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary_Partywise", "@action~@codeno~@period~@type~@nature~@filter~@ReportId~@InterPeriodOption~@periodFrom~@periodTo", "period", codeno, period, opttype, optnture, optfltr, ReconsType, InterPeriodOption, pFrom, pTo);
            
            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "GSTR2A";

            DataView vwDtClntDtl = ds.Tables[0].DefaultView;
            // Only rows whose source is 'gstn' or 'soft' are kept before duplicates are removed.
            vwDtClntDtl.RowFilter = "source='gstn' or source='soft'";
            DataTable dt = vwDtClntDtl.ToTable(true, new string[] {"ctin", "cname","eml" });
            // Emails made only of spaces are set to "". A row ("27ABC","X","  ") then matches
            // ("27ABC","X",""), and the second distinct pass keeps only one of them.
            for(int i=0;i< dt.Rows.Count; i++)
            {
                if(dt.Rows[i]["eml"].ToString().Trim() == "")
                {
                    dt.Rows[i]["eml"] = "";
                    dt.AcceptChanges();
                }
            }
            // This second distinct pass runs after the emails are normalised, which removes the
            // duplicates the first pass could not see.
            DataTable dtReconsPartywise = dt.DefaultView.ToTable(true, new string[] { "ctin", "cname", "eml" });

            dtReconsPartywise.TableName = "GSTR2A";
            DataSet dsNew = new DataSet();
            dsNew.Tables.Add(dtReconsPartywise.Copy());
            
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            jSonStr = JsonConvert.SerializeObject(dsNew, settings);
            // Newtonsoft writes a DataSet as an object keyed by table name, so the rows appear
            // under "GSTR2A".
            jSonStr = "{ \"status\":\"success\", \"data\": " + jSonStr + " }";
        }
        catch (Exception err)
        {
            // The simplified exception text is placed inside the JSON string as it is.
            jSonStr = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(err.Message) + "\"}";
        }
        writeToEnd(jSonStr);
    }
    

    /// <summary>
    /// Runs usp_gst_GSTR1GSTN for form "1", with the posted period and supply type and the "ShowUs"
    /// option. If the procedure call fails, an empty DataSet is returned. Reading the session code
    /// or parsing the year can still throw before the try block.
    /// </summary>
    private DataSet get_gst_GSTR1GSTN()
    {
        var codeno = Session["GstCodeNo"].ToString();
        int AssYear = int.Parse(formData["year"]);
        dataConnSQL mscon = new dataConnSQL(DB.ID, AssYear);
        DataSet ds = new DataSet();
        try
        {
            var formNo = "1";
            var sPeriod = formData["period"];
            var supplytype = formData["supplytype"];
            ds = mscon.FillDataset("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@formNo~@gstjson~@showopt~@supply_type", "", codeno, sPeriod, formNo, "", "ShowUs", supplytype);
        }
        catch (Exception)
        {
        }
        return ds;
    }

    /// <summary>
    /// Makes sure the BrineVik/gstMailer_Log folder exists on every read and returns a daily file
    /// name there, such as "MailSentLog" plus the current date in dd_MMM_yyyy format plus ".txt".
    /// </summary>
    public static string LogFilePath
    {
        get
        {
            string basepath = HttpContext.Current.Server.MapPath("~/");
            basepath = Path.Combine(basepath, "BrineVik");
            basepath = Path.Combine(basepath, "gstMailer_Log");
            if (!Directory.Exists(basepath))
            {
                Directory.CreateDirectory(basepath);
            }
            return basepath + "\\MailSentLog" + DateTime.Now.ToString("dd_MMM_yyyy") + ".txt";
        }
    }

    /// <summary>
    /// Appends the value after a line break to the day's mail log. Any failure to write is ignored.
    /// </summary>
    public void WriteLog(string sValue)
    {
        try
        {
            sValue = Environment.NewLine + sValue;
            string stmp = "";
            stmp = LogFilePath;
            File.AppendAllText(stmp, sValue);
        }
        catch
        {

        }
    }





    /// <summary>
    /// Prints the blank audit checklist for the posted year and template, as RTF text, base64 PDF
    /// or a PDF download.
    /// </summary>
    private void print_AuditCheckListBlank()
    {
        int AssYear = System.Convert.ToInt32(formData["AssYear"]);
        DataSet dataSet = this.GetData_AuditCheckList();
        printAuditchklist printAuditchklist = new printAuditchklist();
        string value = "";
        // With no checklist settings rows, the "E01" message becomes the output. When a PDF is
        // requested, that message is converted to PDF too.
        if (dataSet.Tables[0].Rows.Count > 0)
        {
            value = printAuditchklist.print_AuditCheckListBlank(base.Server.MapPath(".\\WordReport") + "\\clt.rtf", dataSet, Session["GstCodeNo"].ToString(), AssYear, System.Convert.ToInt32(formData["templateid"]));
        }
        else
        {
            value = "E01 There is no record available to print";
        }
        string pdfflag = "";
        if (base.Request.QueryString["pdfflag"] != null)
        {
            pdfflag = base.Request.QueryString["pdfflag"].ToString();
        }
        // As in the other print methods, an empty or "0" pdfflag returns RTF and keeps it in
        // session as clt.rtf.
        if (pdfflag == "" || pdfflag == "0")
        {
            Session["sFilename"] = "clt.rtf";
            Session["sRtfVal"] = value;
            base.Response.Clear();
            base.Response.Write(value);
            base.Response.End();
            return;
        }
        // When UtilInstal is "1" the PDF goes back as base64 text. Otherwise it is sent as a
        // binary attachment named clt.pdf.
        byte[] array = co_rtf2pdf.Convert(value);
        if (this.UtilInstal == "1")
        {
            base.Response.Clear();
            base.Response.Write(Convert.ToBase64String(array));
            base.Response.End();
            return;
        }
        string pdfName = "clt.pdf";
        base.Response.Clear();
        base.Response.ContentType = "Application/pdf";
        base.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + pdfName + "\"");
        base.Response.Flush();
        base.Response.BinaryWrite(array);
        base.Response.End();
    }
    /// <summary>
    /// Uses "GetData_BulkMail2a" as the query type.
    /// </summary>
    private DataSet GetData_BulkMail2a()
    {
        return this.GetData_BulkMail2a("GetData_BulkMail2a");
    }

    /// <summary>
    /// Loads the client list for bulk mail from usp_gst_Report_others. When setCodeNoSelect has
    /// stored a selection, the list is narrowed to those clients.
    /// </summary>
    private DataSet GetData_BulkMail2a(string qrytype)
    {
        int AssYear = System.Convert.ToInt32(formData["AssYear"]);
        int sendCompar = System.Convert.ToInt32(formData["sendcompar"]);
        int tmpType = System.Convert.ToInt32(formData["tmptype"]);
        int intreportType = 0;
        // @rpttp is 0 unless sendcompar is 1, in which case it is tmptype + 1. For example,
        // tmptype 2 gives 3.
        if (sendCompar == 1)
        {
            intreportType = tmpType + 1;
        }
        EvraNia.Function.Function function = new EvraNia.Function.Function();
        Database database = function.GetDatabaseConnection(sSoftwares.SOFT_GST, AssYear);
        DbCommand storedProcCommand = database.GetStoredProcCommand("usp_gst_Report_others");
        database.AddInParameter(storedProcCommand, "@qrytype", DbType.String, qrytype);
        database.AddInParameter(storedProcCommand, "@rpttp", DbType.Int16, intreportType);
        DataSet dataSet = new dataConnSQLGST().FillDataset(database, 16, AssYear, storedProcCommand);
        // A "tick" column is always added. Only kept rows that match the selection get "1".
        dataSet.Tables[0].Columns.Add("tick");
        if (Session["CodeNoSelect"] != null)
        {
            string text = "~" + Session["CodeNoSelect"].ToString() + "~";
            // The selection is removed as soon as it is read, so it narrows only one load.
            Session.Remove("CodeNoSelect");
            // The loop runs backwards so that RemoveAt does not shift rows that have not been
            // checked yet.
            for (int i = dataSet.Tables[0].Rows.Count - 1; i >= 0; i--)
            {
                // Wrapping each code in "~" makes it match a whole entry only. For example, "~12~"
                // does not match inside "~123~".
                if (text.Contains("~" + dataSet.Tables[0].Rows[i]["codeno"].ToString() + "~"))
                {
                    dataSet.Tables[0].Rows[i]["tick"] = "1";
                    dataSet.Tables[0].AcceptChanges();
                }
                else
                {
                    dataSet.Tables[0].Rows.RemoveAt(i);
                }
            }
        }
        return dataSet;
    }

    /// <summary>
    /// Reads a JSON body of the form {"data":[{"codeno":...},...]} and stores the codes in
    /// Session["CodeNoSelect"], separated by "~", for the next GetData_BulkMail2a call.
    /// </summary>
    private void setCodeNoSelect()
    {
        string text = string.Empty;
        using (Stream inputStream = base.Request.InputStream)
        {
            StreamReader streamReader = new StreamReader(inputStream);
            text = streamReader.ReadToEnd();
        }
        object obj = JsonConvert.DeserializeObject(text);
        JArray dataArray = (JArray)((JObject)obj).Property("data").Value;
        // The string starts as "~" and is never blank, so every code is added with a "~" in front.
        // For example, codes a and b give "~~a~b", then "~~a~b~" after the final "~".
        string text2 = "~";
        using (IEnumerator<JToken> enumerator = dataArray.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                JToken current = enumerator.Current;
                if (text2.Trim() == "")
                {
                    text2 = current["codeno"].ToString();
                }
                else
                {
                    text2 = text2 + "~" + current["codeno"].ToString();
                }
            }
        }
        text2 += "~";
        Session["CodeNoSelect"] = text2;
    }

    /// <summary>
    /// Runs QryType 4 of usp_gst_AuditCheckList for one checklist id under the posted template and
    /// year.
    /// </summary>
    private DataSet GetData_AuditCheckListDetail(int checklistid)
    {
        int AssYear = System.Convert.ToInt32(formData["AssYear"]);
        int templateid = System.Convert.ToInt32(formData["templateid"]);
        EvraNia.Function.Function function = new EvraNia.Function.Function();
        Database database = function.GetDatabaseConnection(sSoftwares.SOFT_GST, AssYear);
        DbCommand storedProcCommand = database.GetStoredProcCommand("usp_gst_AuditCheckList");
        database.AddInParameter(storedProcCommand, "@QryType", DbType.Int16, 4);
        database.AddInParameter(storedProcCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        database.AddInParameter(storedProcCommand, "@templateid", DbType.Int32, templateid);
        database.AddInParameter(storedProcCommand, "@checklistid", DbType.Int32, checklistid);
        return new dataConnSQLGST().FillDataset(database, 16, AssYear, storedProcCommand);
    }

    /// <summary>
    /// Runs QryType 1 of usp_gst_AuditCheckList and names its first three result tables. The
    /// procedure must return at least three tables, or the naming throws.
    /// </summary>
    private DataSet GetData_AuditCheckList()
    {
        int AssYear = System.Convert.ToInt32(formData["AssYear"]);
        int templateid = System.Convert.ToInt32(formData["templateid"]);
        EvraNia.Function.Function function = new EvraNia.Function.Function();
        Database database = function.GetDatabaseConnection(sSoftwares.SOFT_GST, AssYear);
        DbCommand storedProcCommand = database.GetStoredProcCommand("usp_gst_AuditCheckList");
        database.AddInParameter(storedProcCommand, "@QryType", DbType.Int16, 1);
        database.AddInParameter(storedProcCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        database.AddInParameter(storedProcCommand, "@templateid", DbType.Int32, templateid);
        DataSet dataSet = new dataConnSQLGST().FillDataset(database, 16, AssYear, storedProcCommand);
        dataSet.Tables[0].TableName = "CheckListSetting";
        dataSet.Tables[1].TableName = "CheckList9C";
        dataSet.Tables[2].TableName = "tblDesignation";
        return dataSet;
    }

    /// <summary>
    /// Joins the non-blank address parts of one client address with ", ", in a fixed order from
    /// flat number to state. A missing address row gives "".
    /// </summary>
    private string GetAddressDetailByCode(string ClintId, int AddId, int AddrType)
    {
        string text = "";
        Coffice coffice = new Coffice();
        DataRow dataRow = coffice.GetClientDetailAddressDro("Address", ClintId, AddId, AddrType);
        if (dataRow == null)
        {
            return text;
        }
        // ToTitleCase leaves words in all capitals as they are, so city and state are lowered
        // first. For example, "NEW DELHI" becomes "New Delhi".
        TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
        if (dataRow["flatno"].ToString().Trim() != "")
        {
            text = text + dataRow["flatno"].ToString().Trim() + ", ";
        }
        if (dataRow["hno"].ToString().Trim() != "")
        {
            text = text + dataRow["hno"].ToString().Trim() + ", ";
        }
        if (dataRow["bunm"].ToString().Trim() != "")
        {
            text = text + dataRow["bunm"].ToString().Trim() + ", ";
        }
        if (dataRow["street"].ToString().Trim() != "")
        {
            text = text + dataRow["street"].ToString().Trim() + ", ";
        }
        if (dataRow["area"].ToString().Trim() != "")
        {
            text = text + dataRow["area"].ToString().Trim() + ", ";
        }
        if (dataRow["postoffice"].ToString().Trim() != "")
        {
            text = text + dataRow["postoffice"].ToString().Trim() + ", ";
        }
        if (dataRow["taluka"].ToString().Trim() != "")
        {
            text = text + dataRow["taluka"].ToString().Trim() + ", ";
        }
        // The title-cased city is also written back into the row, not only into the text.
        if (dataRow["city"].ToString().Trim() != "")
        {
            dataRow["city"] = textInfo.ToTitleCase(dataRow["city"].ToString().Trim().ToLower());
            text = text + textInfo.ToTitleCase(dataRow["city"].ToString().Trim().ToLower()) + ", ";
        }
        if (dataRow["district"].ToString().Trim() != "")
        {
            text = text + dataRow["district"].ToString().Trim() + ", ";
        }
        if (dataRow["pin"].ToString().Trim() != "")
        {
            text = text + dataRow["pin"].ToString().Trim() + ", ";
        }
        // A state of "0" is skipped the same way as an empty one.
        if (dataRow["state"].ToString().Trim() != "" && dataRow["state"].ToString().Trim() != "0")
        {
            dataRow["state"] = textInfo.ToTitleCase(dataRow["state"].ToString().Trim().ToLower());
            text += textInfo.ToTitleCase(dataRow["state"].ToString().Trim().ToLower());
        }
        // Removes the ", " left after the last part when no state was added. For example, "12,
        // Pune, " becomes "12, Pune".
        if (text.Trim() != "" && text.Substring(text.Length - 2, 1).Trim() == ",")
        {
            text = text.Substring(0, text.Length - 2);
        }
        return text;
    }

    /// <summary>
    /// Loads the GSTR-9 annexure with QryTyp 4. mst_id, RowSrNo, rInfo and FormType must all be
    /// present in the query string, or ToString throws.
    /// </summary>
    private DataSet LoadAnnexureGSTR9(string codeno, string Year)
    {
        var mscon = new dataConnSQL(DB.ID, Convert.ToInt32(Year));
        DataSet ds = mscon.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@mst_id~@RowSrNo~@rInfo~@FormType", 4, codeno, Request.QueryString["mst_id"].ToString(), Request.QueryString["RowSrNo"].ToString(), Request.QueryString["rInfo"].ToString(), Request.QueryString["FormType"].ToString());

        ds.Tables[0].TableName = "annexure";
        return ds;
    }

    /// <summary>
    /// Loads the GSTR-9A details with QryTyp 11 and form type "9A", and names the first table
    /// GSTR9A.
    /// </summary>
    private DataSet GetDetailsGSTR9A(string codeno, string Year)
    {
        var mscon = new dataConnSQL(DB.ID, Convert.ToInt32(Year));

        DataSet dset = mscon.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", 11, codeno,"9A");
        dset.Tables[0].TableName = "GSTR9A";
        return dset;
    }

    private DataSet GetDetailsGSTR9(string codeno, string Year)
    {
        var mscon = new dataConnSQL(DB.ID, Convert.ToInt32(Year));

        DataSet dset = mscon.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@recalc", 1, codeno, 0);
        dset.Tables[0].TableName = "GSTR9";

        return dset;
    }

    /// <summary>
    /// Returns a DataSet holding only tblgInfo, the first table of usp_gst_ginfo "GETALLDATA". Its
    /// first row gets an AddrDetail column with the address chosen by that row's AddressId and
    /// AddressType.
    /// </summary>
    private DataSet GetPinfoData(string codeno, int AssYear)
    {
        int clntId = 0;
        DataTable dtClient = new Coffice().GetClientDetailDro("Name", codeno, clntId).Table.Copy();
        dtClient.TableName = "pmnam";


        #region "GET GST Dbase  User Detail  "
        EvraNia.Function.Function objfunc = new EvraNia.Function.Function();
        Database dbUser;
        dbUser = objfunc.GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd;
        dbCmd = dbUser.GetStoredProcCommand("usp_gst_ginfo");
        dbUser.AddInParameter(dbCmd, "@QryType", DbType.String, "GETALLDATA");
        dbUser.AddInParameter(dbCmd, "@codeno", DbType.String, codeno);
        dbUser.AddInParameter(dbCmd, "@AssYear", DbType.String, AssYear);
        // @status is sent only when the client row exists. It carries the client's "statu" value.
        if (dtClient.Rows.Count > 0)
        {
            dbUser.AddInParameter(dbCmd, "@status", DbType.Int16, dtClient.Rows[0]["statu"].ToString());
        }
        DataSet dsUser = new dataConnSQLGST().FillDataset(dbUser, GSTExtLib.DB.ID, AssYear, dbCmd);
        #endregion
        dbUser = objfunc.GetDatabaseConnection(sSoftwares.OfficeDB, 0);
        DataSet dsTmp = dbUser.ExecuteDataSet(CommandType.Text, "Select * From tbl_co_CountryList Order By CountryName");
        DataTable cntrylst = dsTmp.Tables[0].Copy();

        cntrylst.TableName = "tblcntry";

        DataTable statelst = new DataTable();
        statelst = GetStateList();

        statelst.TableName = "tblstate";
        DataTable tblgInfo = dsUser.Tables[0].Copy();
        tblgInfo.TableName = "tblgInfo";

        DataTable tblAddr = new EvraNia.Function.Function().GetClientMultiAdd(codeno).Copy();
        tblAddr.TableName = "pmadd";
        tblAddr.Columns.Add("AddressId_Type");
        // Builds a combined key from type and id. For example, type "2" and id "5" give "2~5".
        for (int I = 0; I < tblAddr.Rows.Count; I++)
        {
            tblAddr.Rows[I]["AddressId_Type"] = tblAddr.Rows[I]["AddressTyp"].ToString().Trim() + "~" + tblAddr.Rows[I]["Id"].ToString().Trim();
        }

        if (tblgInfo.Rows.Count > 0)
        {
            string cdecNm = "";
            int clnId = 0;
            int lAddress = 0;
            // A value that does not parse leaves the id or type at 0.
            Int32.TryParse(tblgInfo.Rows[0]["AddressId"].ToString(), out clnId);
            Int32.TryParse(tblgInfo.Rows[0]["AddressType"].ToString(), out lAddress);
            cdecNm = GetAddressDetailByCode(codeno, clnId, lAddress);
            tblgInfo.Columns.Add("AddrDetail");
            tblgInfo.Rows[0]["AddrDetail"] = cdecNm;
        }
        // tblgInfo is moved into the new set. Callers add further tables after it, and the print
        // reads them by position.
        DataSet DsAll = new DataSet();
        DsAll.Tables.Add(tblgInfo);
        DsAll.AcceptChanges();
        return DsAll;
    }

    /// <summary>
    /// Prints GSTR-9 as RTF, both writing it to the response and keeping it in session as clt.rtf.
    /// The data set passed on holds tblgInfo, GSTR9, tbl17 and tbl18, in that order.
    /// </summary>
    private void print_GSTR9()
    {
        string strDoc = "";
        GstReporting.GstPrintReport gstPrint = new GstReporting.GstPrintReport();
        string Codeno = Session["GstCodeNo"].ToString();
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        // An empty tblgInfo means the client has no GST profile, and the "E01" message is returned
        // instead.
        DataSet ds1 = GetPinfoData(Codeno, AssYear);


        DataSet ds3 = GetDetailsGSTR9(Codeno, AssYear.ToString());


        if (ds1.Tables[0].Rows.Count > 0)
        {
            Coffice objfn = new Coffice();
            DataRow drDetail;
            drDetail = objfn.GetClientDetailDro("Name", Codeno, 0);
            string client_name = drDetail["Name"].ToString();

            {

                DataTable table3 = (DataTable)ds3.Tables[0];
                GSTR9 build = new GSTR9(DB.ID, AssYear, Codeno) ;
                // Annexure tables 17 and 18 come from the GSTR9 builder for form type "9". Each is
                // used only if it includes an "annexdb" table.
                DataSet jsonSetFillTable17 = build.LoadAnnexure(Codeno, 17, "1", "", "9");
                DataSet jsonSetFillTable18 = build.LoadAnnexure(Codeno, 18, "1", "", "9");
                DataTable tbl17 = null;
                if (jsonSetFillTable17.Tables.Contains("annexdb"))
                {
                    tbl17 = jsonSetFillTable17.Tables["annexdb"];
                    tbl17.TableName = "tbl17";
                }
                DataTable tbl18 = null;
                if (jsonSetFillTable18.Tables.Contains("annexdb"))
                {
                    tbl18 = jsonSetFillTable18.Tables["annexdb"];
                    tbl18.TableName = "tbl18";
                }

                // Copies are added because a DataTable cannot belong to two DataSets.
                ds1.Tables.Add(table3.Copy());
                // tbl17 and tbl18 stay null when the annexure has no "annexdb" table; an empty
                // table then keeps their place, which the print reads by position.
                ds1.Tables.Add(tbl17 != null ? tbl17.Copy() : new DataTable("tbl17"));
                ds1.Tables.Add(tbl18 != null ? tbl18.Copy() : new DataTable("tbl18"));
                strDoc = gstPrint.print_GSTR9(Server.MapPath(".\\WordReport") + "\\clt.rtf", ds1, AssYear, client_name, Codeno);
            }
        }
        else
        {
            strDoc = "E01 There is no record available to print";
        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = strDoc;


        Response.Clear();
        Response.Write(strDoc);
        Response.End();
    }

    /// <summary>
    /// Works like print_GSTR9 but for GSTR-9A. Only tblgInfo and GSTR9A are passed to the print.
    /// </summary>
    private void print_GSTR9A()
    {
        string strDoc = "";
        GstReporting.GstPrintReport gstPrint = new GstReporting.GstPrintReport();
        string Codeno = Session["GstCodeNo"].ToString();
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        DataSet ds1 = GetPinfoData(Codeno, AssYear);
        DataSet ds3 = GetDetailsGSTR9A(Codeno, AssYear.ToString());

        if (ds1.Tables[0].Rows.Count > 0)
        {
            Coffice objfn = new Coffice();
            DataRow drDetail;
            drDetail = objfn.GetClientDetailDro("Name", Codeno, 0);
            string client_name = drDetail["Name"].ToString();
            DataTable table3 = (DataTable)ds3.Tables[0];
            ds1.Tables.Add(table3.Copy());
            strDoc = gstPrint.print_GSTR9A(Server.MapPath(".\\WordReport") + "\\clt.rtf", ds1, AssYear, client_name, Codeno);
        }
        else
        {
            strDoc = "E01 There is no record available to print";
        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = strDoc;


        Response.Clear();
        Response.Write(strDoc);
        Response.End();
    }

    /// <summary>
    /// Returns the supplier rows for the session's client that are not marked deleted, from the
    /// year database given by AssYear in the query string.
    /// </summary>
    private DataTable get_suppdetail()
    {
        var codeno = Session["GstCodeNo"].ToString();
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        EvraNia.Function.Function objfunc = new EvraNia.Function.Function();
        Database db;
        db = objfunc.GetDatabaseConnection(DB.ID, AssYear);
        // The client code is passed as a parameter, not joined into the SQL text.
        DbCommand sqlCmd = db.GetSqlStringCommand("select * from tbl_gst_SuppliersDtl where codeno = @codeno and is_deleted = 0");
        db.AddInParameter(sqlCmd, "@codeno", DbType.String, codeno);
        DataSet dset = db.ExecuteDataSet(sqlCmd);
        return dset.Tables[0];
    }
    /// <summary>
    /// Returns the trade name from tbl_gst_ginfo for the session's client. A NULL value or a
    /// missing row gives "".
    /// </summary>
    private string get_TradeName()
    {
        var codeno = Session["GstCodeNo"].ToString();
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        var fnobj = new EvraNia.Function.Function();
        var db = fnobj.GetDatabaseConnection(DB.ID, AssYear);
        DbCommand sqlCmd = db.GetSqlStringCommand("select isnull(tradename,'') tradename  from tbl_gst_ginfo where codeno = @codeno ");
        db.AddInParameter(sqlCmd, "@codeno", DbType.String, codeno);
        var dset = db.ExecuteDataSet(sqlCmd);
        string tradename = "";
        if (dset.Tables[0].Rows.Count > 0)
            tradename = dset.Tables[0].Rows[0][0].ToString();
        return tradename;
    }
}
