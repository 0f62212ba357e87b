using System;
using System.IO;
using System.Net.Mail;
using System.Windows.Forms;
using System.Xml;



namespace ServiceSchedular
{
    public class cUtil
    {
       
        public static String LogFilePath;

        public static void WriteLog(String sVal)
        {
            try
            {
                // A null or blank path falls back to BrineVik\BulkProcess.txt under the startup
                // folder. The fallback is stored in the static field and reused on later calls.
                if (LogFilePath == null)
                {
                    LogFilePath = Application.StartupPath + "\\BrineVik\\BulkProcess.txt";
                }
                else if (LogFilePath.Trim() == "")
                {
                    LogFilePath = Application.StartupPath + "\\BrineVik\\BulkProcess.txt";
                }

                if (LogFilePath.Trim() != "")
                {
                    WriteLog(LogFilePath, sVal);
                }
            }
            catch
            { }
            
        }


        public static void WriteLog(String _LogFilePath, String sVal)
        {
            try
            {
                if (_LogFilePath == null)
                {
                    _LogFilePath = Application.StartupPath + "\\BrineVik\\BulkProcess.txt";
                }
                else if (_LogFilePath.Trim() == "")
                {
                    _LogFilePath = Application.StartupPath + "\\BrineVik\\BulkProcess.txt";
                }

                
                    // AppendAllText throws if the BrineVik folder does not exist. All errors are
                    // swallowed, so logging never stops the job, but a missing folder loses every
                    // message.
                    File.AppendAllText(_LogFilePath, "\r\n " + DateTime.Now.ToString() + "          " + sVal);
                    
            }
            catch
            { }

        }

        


        public static String GetServerAddress()
        {
            String sReturn;

            try
            {
                String XmlPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "CoServer\\Config.xml");
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(XmlPath);
                // Reads Server/Settings/Server_Port from CoServer\Config.xml beside the entry
                // assembly. A missing file or missing element returns an empty string instead of
                // throwing.
                sReturn = xDoc["Server"]["Settings"].GetElementsByTagName("Server_Port")[0].FirstChild.Value.Trim();
            }
            catch
            {
                sReturn = string.Empty;
            }

            return sReturn;
        }

    }
}
