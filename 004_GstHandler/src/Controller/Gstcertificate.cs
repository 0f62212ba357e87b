/*
 * Routes a certificate request by its upper-cased ActionType. LOAD returns the certificate records
 * from repCertificate as JSON, UPDATE saves an edited e-mail address, DELETE removes a row for a
 * period, and MAIL sends a stored PDF as an attachment. All repository calls are scoped by
 * HandlerCommon.codeno and HandlerCommon.Finyear, and other values come from the request
 * collection HandlerCommon.nvc. Any other action value throws.
 */
using EvraNia;
using EvraNia.CommFunctions;
using EvraNia.CoMailer;
using GstHandler.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Handler;

namespace GstHandler.Controller
{
    public class Gstcertificate : CtrlComman, ICTRLHandler
    {
        #region ICTRLHandler Members
        public void Load()
        {
   
            // The value is upper-cased before matching, so "load", "Load" and "LOAD" all reach
            // GetAll.
            switch (HandlerCommon.nvc["ActionType"].ToString().ToUpper())
            {
                case "LOAD":
                    GetAll();
                    break;

                case "UPDATE":
                    update();
                    break;

                case "DELETE":
                    Delete();
                    break;

                    case "MAIL":
                    Mail();
                    break;

                default:
                    throw new Exception("Don't try worng Action...!");
            }
        }
        #endregion

        #region Get

        private void GetAll()
        {
            DataSet ds = repCertificate.Get();
            // Json.NET writes a DataSet as an object keyed by table name, so the response becomes
            // {"codeno":"X","data":{"record":[...]}}.
            ds.Tables[0].TableName = "record";
            JsonSerializerSettings serSetting = new JsonSerializerSettings();
            serSetting.Formatting = Formatting.None;
            serSetting.NullValueHandling = NullValueHandling.Include;
            var Jason1 = JsonConvert.SerializeObject(ds, serSetting);
            HandlerCommon.Resp.data = "{ \"codeno\":\"" + HandlerCommon.codeno + "\", \"data\":" + Jason1 + "}";
        }
        #endregion
     
        #region Save
        public void save(string formno, string Gstin,string TrdName,string LegalName,string PDFName)
        {
            // The period is read from the request and passed through Convert.ToInt32, so a
            // non-numeric value throws before the repository is called.
            repCertificate.save(HandlerCommon.codeno,HandlerCommon.Finyear, Convert.ToInt32(HandlerCommon.nvc["period"]), formno, Gstin, TrdName, LegalName, PDFName);
        }
        #endregion

        #region Update
        private void update()
        {
            string columnId = HandlerCommon.nvc["ColId"].ToString();
            string email = HandlerCommon.nvc["CellText"].ToString();
            // Only an edit to the Email column with non-empty text is saved. An edit to any other
            // column, or a blank address, returns without writing and without an error.
            if(columnId=="Email" && email != "")
            {
                repCertificate.Update(HandlerCommon.codeno, HandlerCommon.Finyear, email, Convert.ToInt32(HandlerCommon.nvc["rowid"]));
            }
        }
        #endregion

        #region Delete
         private void Delete()
        {
           repCertificate.Delete(HandlerCommon.codeno,HandlerCommon.Finyear,Convert.ToInt32(HandlerCommon.nvc["period"]), Convert.ToInt32(HandlerCommon.nvc["rowid"]));
        }
        #endregion
        
        #region SentMail
         private void Mail()
        {
            string pdffile = HandlerCommon.nvc["file"].ToString();
            // Path.GetFileName equals the input only when the input has no directory part. This
            // way only a bare file name is joined under pdata/BrineVik/{Finyear}/{codeno}.
            if (string.IsNullOrEmpty(pdffile) || Path.GetFileName(pdffile) != pdffile || pdffile == "..")
                throw new Exception("notfound");
            string path = HttpContext.Current.Server.MapPath(string.Format("~/pdata/BrineVik/{0}/{1}/{2}", HandlerCommon.Finyear, HandlerCommon.codeno, pdffile));
            string Email = HandlerCommon.nvc["Email"].ToString();
            MemoryStream ms = new MemoryStream(File.ReadAllBytes(path));
            MailManagement mair = new MailManagement();
            MailStringBuilder mailbody = new MailStringBuilder();
            mailbody.AppendLine("",MailFormat.Para);
            mailbody.NewLine(2);
            mailbody.Append("Please Check GSTR-7A Certificate");
            mair.MailSubject = "7A Certificate";
            mair.AddAttachment(ms, pdffile, "text/pdf");
            mair.MailToAddress = Email;
            mair.MailBody = mailbody.ToString();
            mair.SendMail();

            // A send failure is not thrown here. The mailer's sMailSendingErr text is stored in
            // session state instead.
            HttpContext.Current.Session["sMailSendingErr"] = mair.sMailSendingErr;
        }
        #endregion
    }
}
