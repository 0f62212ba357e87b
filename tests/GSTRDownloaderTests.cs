using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class GSTRDownloaderTests
    {
        // Started as the web app starts it, the downloader asks the web app on its timer and
        // ends itself when nothing is queued, logging what the check answered.
        [Fact]
        public void Downloader_PollsTheWebAppAndEndsWhenNothingIsQueued()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string log = Path.Combine(dir, "gstdownloaderlog.txt");
            File.Delete(log);
            using (LocalWebApp app = new LocalWebApp(r => "{\"dt\":[]}"))
            {
                var start = new ProcessStartInfo("mono", "GSTRDownloader.exe /year:2017 /weburl:" + app.Url)
                { WorkingDirectory = dir, UseShellExecute = false };
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (var p = Process.Start(start))
                {
                    bool ended = p.WaitForExit(60000);
                    if (!ended) p.Kill();
                    Assert.True(ended, File.Exists(log) ? File.ReadAllText(log) : "no log");
                }
                Assert.Contains("GETREF", app.Seen.ToString());
                Assert.Contains("action=GSTRGETFILES&year=2017 : {\"dt\":[]}", File.ReadAllText(log));
            }
        }
    }
}
