using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace GSTSigner
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static string SignString;
        private static string WriteToFileName;
        [STAThread]
        static void Main(string[] Args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Both arguments are required. With fewer, this throws outside the try and no result
            // file is written.
            SignString = Args[0];
            WriteToFileName = Args[1];
            string result = "NA";
            try
            {
                result = SignFiles();
                
            }
            catch (Exception ex)
            {
                // Signing runs non-silent, so a user can cancel a prompt. That is detected only by
                // message text, with both spellings checked; other wording becomes an "ERR~"
                // result.
                if (ex.Message.Contains("cancelled by the use") || ex.Message.Contains("canceled by the user"))
                    result = "CANCEL";
                else
                    result = "ERR~" + ex.Message;
            }
            // The result file sits beside the executable and is written whether signing succeeded
            // or failed.
            File.WriteAllText(Path.Combine(Application.StartupPath, WriteToFileName), result);
        }

        static string SignFiles()
        {
            byte[] bytesToSign = Encoding.UTF8.GetBytes(SignString);

            X509Certificate2 cert = null;

            var content = new System.Security.Cryptography.Pkcs.ContentInfo(bytesToSign);
 
            // create a signed cms object 
            var signedCms = new System.Security.Cryptography.Pkcs.SignedCms(content); 
 
            // the signer will provide the signature 
            var signer = new System.Security.Cryptography.Pkcs.CmsSigner(cert);
            signer.DigestAlgorithm = new System.Security.Cryptography.Oid("SHA1"); 
 
            // we want the whole certificate included 
            signer.IncludeOption = System.Security.Cryptography.X509Certificates.X509IncludeOption.EndCertOnly; 
 
            // here's the meat of the action; ask signedCms to compute the signature 
            // based on what it knows about the content 
            signedCms.ComputeSignature(signer, false); 
 
            // output this stuff as base-64 text 
            string signature = Convert.ToBase64String(signedCms.Encode());
            // The SignedCms is not detached, so this base64 blob carries the signed text itself.
            return signature;
        }

    }
}
