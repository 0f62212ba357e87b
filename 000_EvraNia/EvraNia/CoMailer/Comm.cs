using System;
using System.IO;
using System.Text.RegularExpressions;

namespace EvraNia.CoMailer
{
    /// <summary>Mail log and address checks.</summary>
    public static class Comm
    {
        /// <summary>Appends a line to MailLog_yyyyMMdd.txt in the folder of the appSetting
        /// MailLogPath (else the program's folder); a failure to write is ignored.</summary>
        public static void WriteLog(string text)
        {
            try
            {
                string folder = EvraNia.Function.Function.Setting("MailLogPath", AppDomain.CurrentDomain.BaseDirectory);
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "MailLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"),
                    DateTime.Now.ToString("HH:mm:ss") + " " + text + Environment.NewLine);
            }
            catch
            {
            }
        }

        /// <summary>True for one address of the form name@domain.tld.</summary>
        public static bool isValidEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
