using System;
using System.Windows.Forms;

namespace GSTRDownloader
{
    static class Program
    {
        /// <summary>
        /// Started by the web app as GSTRDownloader.exe /year:YYYY /weburl:"site address"; the
        /// arguments are kept for Form1, which does the work from its timer.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            ProgrammArguments.Args = args;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
