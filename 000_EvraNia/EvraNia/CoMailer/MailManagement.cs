using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.UI;

namespace EvraNia.CoMailer
{
    /// <summary>
    /// A mail of the program. Either sent at once through the outgoing (SMTP) server of the
    /// appSettings SmtpHost, SmtpPort, SmtpUser, SmtpPassword, SmtpFrom and SmtpSsl
    /// (MailToAddress, MailSubject, MailBody, AddAttachment, SendMail), or composed for the mail
    /// screen (Subject, Header, Body, Footer, MailFrom, AddFile) and handed to it through the
    /// session ("Co_Mail") by Redirect / RedirectString; the mail screen's address is the
    /// appSetting MailScreenUrl.
    /// </summary>
    [Serializable]
    public class MailManagement
    {
        [Serializable]
        public class MailFile
        {
            public byte[] Data;
            public string FileName;
            public string MediaType;
        }

        public string MailToAddress = "";
        public string MailSubject = "";
        public string MailBody = "";
        /// <summary>The reason the last SendMail failed ("" when it did not).</summary>
        public string sMailSendingErr = "";

        public string Subject = "";
        public string Header = "";
        public string Body = "";
        public string Footer = "";
        /// <summary>The sender's display name.</summary>
        public string MailFrom = "";
        public bool IsHtmlBody = true;

        public readonly List<MailFile> Files = new List<MailFile>();

        /// <summary>The sender's address: the appSetting SmtpFrom, else the SMTP user.</summary>
        public string sMailAddressFrom
        {
            get { return EvraNia.Function.Function.Setting("SmtpFrom", EvraNia.Function.Function.Setting("SmtpUser", "")); }
        }

        /// <summary>True when an outgoing mail server is configured.</summary>
        public bool isOutGoingSettingAvailable
        {
            get { return EvraNia.Function.Function.Setting("SmtpHost", "") != "" && sMailAddressFrom != ""; }
        }

        public void AddAttachment(Stream content, string fileName, string mediaType)
        {
            MemoryStream ms = new MemoryStream();
            if (content.CanSeek) content.Position = 0;
            content.CopyTo(ms);
            AddAttachment(ms.ToArray(), fileName, mediaType);
        }

        public void AddAttachment(byte[] content, string fileName, string mediaType)
        {
            Files.Add(new MailFile { Data = content, FileName = fileName, MediaType = mediaType });
        }

        /// <summary>A file for the mail screen to attach.</summary>
        public void AddFile(byte[] content, string fileName)
        {
            AddAttachment(content, fileName, System.Web.MimeMapping.GetMimeMapping(fileName ?? ""));
        }

        /// <summary>
        /// Sends MailBody with MailSubject to MailToAddress (several addresses separated by "," or
        /// ";") with the attachments; false with the reason in sMailSendingErr when it fails.
        /// </summary>
        public bool SendMail()
        {
            sMailSendingErr = "";
            try
            {
                if (!isOutGoingSettingAvailable)
                    throw new InvalidOperationException("No outgoing mail server is set up.");
                using (MailMessage msg = new MailMessage())
                {
                    msg.From = new MailAddress(sMailAddressFrom, MailFrom ?? "");
                    foreach (string to in (MailToAddress ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                        msg.To.Add(to.Trim());
                    msg.Subject = MailSubject != "" ? MailSubject : Subject;
                    msg.Body = MailBody != "" ? MailBody : ComposedBody();
                    msg.IsBodyHtml = IsHtmlBody;
                    foreach (MailFile f in Files)
                        msg.Attachments.Add(new Attachment(new MemoryStream(f.Data), f.FileName, f.MediaType));
                    using (SmtpClient smtp = new SmtpClient(EvraNia.Function.Function.Setting("SmtpHost", ""),
                        Convert.ToInt32(EvraNia.Function.Function.Setting("SmtpPort", "25"))))
                    {
                        smtp.EnableSsl = EvraNia.Function.Function.Setting("SmtpSsl", "false").ToLower() == "true";
                        string user = EvraNia.Function.Function.Setting("SmtpUser", "");
                        if (user != "")
                            smtp.Credentials = new NetworkCredential(user, EvraNia.Function.Function.Setting("SmtpPassword", ""));
                        smtp.Send(msg);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                sMailSendingErr = ex.Message;
                Comm.WriteLog("Error(R) in Sending Mail : " + ex.Message);
                return false;
            }
        }

        /// <summary>Header, body and footer of a mail composed for the mail screen.</summary>
        public string ComposedBody()
        {
            string br = IsHtmlBody ? "<br/>" : Environment.NewLine;
            return (Header ?? "") + br + br + (Body ?? "") + br + br + (Footer ?? "");
        }

        /// <summary>
        /// The address of the mail screen (site-relative, without "~/") for this mail: where to
        /// go back after sending (returnUrl) or on cancel (cancelUrl), the mail template id
        /// (-1 for none) and further query text.
        /// </summary>
        public string RedirectString(string returnUrl, string cancelUrl, int templateId, string query, Page page)
        {
            string url = EvraNia.Function.Function.Setting("MailScreenUrl", "CoMailer/SendMail.aspx").TrimStart('~', '/');
            url += "?ret=" + HttpUtility.UrlEncode(returnUrl ?? "") + "&cancel=" + HttpUtility.UrlEncode(cancelUrl ?? "")
                + "&tid=" + templateId;
            if (!string.IsNullOrEmpty(query))
                url += "&" + query;
            return url;
        }

        public string RedirectString(string returnUrl, string cancelUrl, int templateId, string query)
        {
            return RedirectString(returnUrl, cancelUrl, templateId, query, null);
        }

        /// <summary>Hands this mail to the mail screen through the session and goes there.</summary>
        public void Redirect(string returnUrl, string cancelUrl, int templateId, string query)
        {
            HttpContext context = HttpContext.Current;
            context.Session["Co_Mail"] = this;
            context.Response.Redirect("~/" + RedirectString(returnUrl, cancelUrl, templateId, query), false);
        }

        public void Redirect(string returnUrl, string cancelUrl, int templateId)
        {
            Redirect(returnUrl, cancelUrl, templateId, "");
        }

        public void Redirect(string returnUrl, string cancelUrl)
        {
            Redirect(returnUrl, cancelUrl, -1, "");
        }
    }

    /// <summary>A mail composed for a client (by its code).</summary>
    [Serializable]
    public class MailUtil : MailManagement
    {
        public string CodeNo;

        public MailUtil(string codeNo)
        {
            CodeNo = codeNo;
        }
    }
}
