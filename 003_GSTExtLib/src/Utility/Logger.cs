/*
 * Appends timestamped lines to one log file, shared by all callers. The file is placed in
 * Util.LogPath or, when that is empty, in the application folder.
 */
using System;
using System.IO;

namespace GSTExtLib.Utility
{
    public class Logger : Util
    {
        /// <summary>
        /// Resolved on the first call and then reused, so changing LogPath afterwards does not move
        /// the log.
        /// </summary>
        private static string _log;

        public static void Log(string Content)
        {
            if (String.IsNullOrEmpty(_log))
            {
                if (!String.IsNullOrEmpty(Util.LogPath))
                {
                    _log = Path.Combine(Util.LogPath, "GSTBGSVR_log.txt");
                }
                else
                {
                    _log = Path.Combine(Util.ApplicationPath, "GSTBGSVR_log.txt");
                }
            }

            lock ("log")
            {
                // Each entry is one line: a day-month-year and time stamp, a colon, then the text.
                Content = DateTime.Now.ToString("ddMMyyhhmmss") + ": " + Content + Environment.NewLine;
                File.AppendAllText(_log, Content);
            }
        }
    }
}
