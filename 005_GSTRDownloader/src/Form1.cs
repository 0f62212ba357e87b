/*
 * Runs as a hidden form that reads /year: and /weburl: options from ProgrammArguments.Args, then
 * uses a 10-second Windows Forms timer to call DownloadBatchFiles.CheckAndDownload repeatedly. The
 * loop ends when the call returns 1, and any exception is appended to gstdownloaderlog.txt in the
 * startup folder before the application exits.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using GSTREFiling;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;

namespace GSTRDownloader
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Default year, used when no /year: argument is given.
        /// </summary>
        int iYear = 2017;
        /// <summary>
        /// Stays empty when no /weburl: argument is present and is passed to CheckAndDownload as it
        /// is.
        /// </summary>
        string sWebUrl = "";
        GSTREFiling.DownloadBatchFiles b;
        System.Windows.Forms.Timer tm;
            

        public Form1()
        {
            InitializeComponent();
            
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                this.Hide();
                b = new DownloadBatchFiles();
                if (ProgrammArguments.Args != null && ProgrammArguments.Args.Length > 0)
                {
                    foreach (string s in ProgrammArguments.Args)
                    {
                        if (s.StartsWith("/year:"))
                        {
                            string req = s;
                            req = req.Replace("/year:", "");
                            // TryParse sets iYear to 0 when the text is not a number, for example
                            // "/year:abc", so the check below then ends the application.
                            Int32.TryParse(req, out iYear);   
                        }

                        if (s.StartsWith("/weburl:"))
                        {
                            string req = s;
                            sWebUrl = req.Replace("/weburl:", "");
                            
                        }
                    }
                }

                if (iYear <= 0)
                {
                    Application.Exit();
                }
                tm = new System.Windows.Forms.Timer();
                tm.Tick += tm_Tick;
                tm.Interval = 10000;
                tm.Start();
            }
            catch (Exception exc)
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "gstdownloaderlog.txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " Error :" + exc.Message + exc.StackTrace);
                Application.Exit();                
            }
        }

        void tm_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping and later restarting the timer makes each 10-second wait count from the
                // end of the previous attempt.
                tm.Stop();
                b.sRootPath = Application.StartupPath;
                int ret = b.CheckAndDownload(iYear, sWebUrl);
                // Any return value other than 1 leads to another attempt on the next tick.
                if (ret == 1)
                {
                    Application.Exit();
                }
                tm.Start();
            }
            catch (Exception exc)
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "gstdownloaderlog.txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " Error :" + exc.Message + exc.StackTrace);
                Application.Exit();
            }
        }

        private void Form1_Activated(object sender, EventArgs e)
        {
            // Hiding on every activation keeps the form invisible after it is shown.
            this.Hide();
        }      
        
    }

}
