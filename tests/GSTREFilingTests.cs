using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GSTREFiling;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A stand-in for the web app or the GST API service on 127.0.0.1: answers each request with
    /// what the test's function gives for its path and query, and keeps the requests seen.
    /// </summary>
    internal sealed class LocalWebApp : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<HttpListenerRequest, string> answer;
        public readonly StringBuilder Seen = new StringBuilder();
        public readonly string Url;

        public LocalWebApp(Func<HttpListenerRequest, string> answer) : this(FreeUrl(), answer) { }

        /// <summary>The stand-in at url, such as the fixed address the site's settings name.</summary>
        public LocalWebApp(string url, Func<HttpListenerRequest, string> answer)
        {
            this.answer = answer;
            Url = url;
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private static string FreeUrl()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                lock (Seen) Seen.AppendLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
                byte[] body = Encoding.UTF8.GetBytes(answer(ctx.Request) ?? "");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>
        /// A new application domain whose config file points the settings named at this stand-in
        /// (the code reads its hosts from appSettings, so a call runs there).
        /// </summary>
        public AppDomain DomainWithSettings(string name, params string[] keys)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string config = Path.Combine(dir, "portal.config");
            StringBuilder sb = new StringBuilder("<configuration><appSettings>");
            foreach (string key in keys)
                sb.Append("<add key=\"" + key + "\" value=\"" + Url + "\" />");
            File.WriteAllText(config, sb.Append("</appSettings></configuration>").ToString());
            return AppDomain.CreateDomain(name, null, new AppDomainSetup
            { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
        }
    }

    public class GSTREFilingTests
    {
        private static string NewDir()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "refiling-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A queued bulk request whose files are ready: the files are saved under GSTRFiles, the
        // list goes back to the web app, and the check answers 1 (nothing left to wait for).
        [Fact]
        public void CheckAndDownload_SavesReadyFilesAndEnds()
        {
            LocalWebApp app = null;
            app = new LocalWebApp(r =>
            {
                if (r.Url.AbsolutePath.EndsWith("saveref.aspx") && r.QueryString["RqType"] == "GETREF")
                    return "{\"dt\":[{\"refid\":\"TOK1~33GSPTN0661G1ZC~user1\",\"returnperiod\":\"072017\",\"form\":\"1\",\"response\":null}]}";
                if (r.Url.AbsolutePath.EndsWith("getData.aspx"))
                    return "{\"urls\":[{\"ul\":\"" + app.Url + "files/part1.tar.gz\",\"ic\":10}],\"ek\":\"KEY\",\"fc\":1}";
                if (r.Url.AbsolutePath.EndsWith("part1.tar.gz"))
                    return "FILE-CONTENT";
                return "SUCCESS";
            });
            using (app)
            {
                DownloadBatchFiles b = new DownloadBatchFiles();
                b.sRootPath = NewDir();
                Assert.Equal(1, b.CheckAndDownload(2017, app.Url));
                string saved = Path.Combine(b.sRootPath, "GSTRFiles", "33GSPTN0661G1ZC", "072017", "1", "1_part1.tar.gz");
                Assert.Equal("FILE-CONTENT", File.ReadAllText(saved));
                Assert.Contains("token=TOK1", app.Seen.ToString());
                Assert.Contains("POST /BrineVik/GSTApi/saveref.aspx?RqType=SAVERESPONSE&year=2017", app.Seen.ToString());
            }
        }

        // While the portal is still preparing the files ({"est":..}) the downloader keeps polling.
        [Fact]
        public void CheckAndDownload_KeepsPollingWhileFilesArePrepared()
        {
            using (LocalWebApp app = new LocalWebApp(r => r.Url.AbsolutePath.EndsWith("getData.aspx")
                ? "{\"est\":2,\"token\":\"TOK1\"}"
                : "{\"dt\":[{\"refid\":\"TOK1~33GSPTN0661G1ZC~user1\",\"returnperiod\":\"072017\",\"form\":\"1\"}]}"))
            {
                DownloadBatchFiles b = new DownloadBatchFiles();
                b.sRootPath = NewDir();
                Assert.Equal(0, b.CheckAndDownload(2017, app.Url));
                Assert.Contains("{\"est\":2", File.ReadAllText(Path.Combine(b.sRootPath, "gstdownloaderlog.txt")));
            }
        }

        // A portal call that asks for an OTP stops the download at the first section.
        [Fact]
        public void GetGSTR1Data_StopsWhenThePortalAsksForAnOtp()
        {
            using (LocalWebApp api = new LocalWebApp(r => "error: request otp"))
            {
                GST1Apis gst = new GST1Apis(new GSTParameters("C1", "2017", "2", "33GSPTN0661G1ZC", "user1"), api.Url);
                GSTAPIResult result = gst.GetGSTR1Data();
                Assert.Equal(GSTAPIResultStatus.OTPNeeded, result.Status);
                Assert.Contains("action2=B2B&form=1&ret_period=022018", api.Seen.ToString());
                Assert.Single(api.Seen.ToString().Trim().Split('\n'));
            }
        }

        // An error on one section is kept per section and the next sections are still asked for.
        [Fact]
        public void GetGSTR2Data_RecordsEachSectionsError()
        {
            using (LocalWebApp api = new LocalWebApp(r => "error:No Invoices found for the provided Inputs"))
            {
                GSTAPIResult result = new GST1Apis(new GSTParameters("C1", "2017", "4", "33GSPTN0661G1ZC", "user1"), api.Url).GetGSTR2Data("2a");
                Assert.Equal(GSTAPIResultStatus.Error, result.Status);
                Assert.Equal(10, result.res.Count);
                Assert.StartsWith("ERROR~", result.res["CDN"]);
            }
        }

        // The inward-supply statement is read section by section from the portal (its address the
        // setting GstPortalUrl); a section the portal gives no answer for is reported in TblError.
        [Fact]
        public void GETGSTR2A_ReadsThePortalAtItsSettingAndReportsEmptySections()
        {
            using (LocalWebApp portal = new LocalWebApp(r => "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}"))
            {
                string[] read = ReadGSTR2A(portal);
                Assert.Equal("", read[0]);
                Assert.Contains("IMPGSEZ", read[1]);
                Assert.Contains("/returns/auth/api/gstr2a/ctin?rtn_prd=042017&section_name=B2B", portal.Seen.ToString());
            }
        }

        // A supplier whose reply is the portal's threshold message is reported for B2BA, CDNA and
        // ISD, rather than the whole section being dropped without a word.
        [Fact]
        public void GETGSTR2A_ReportsSuppliersOverThePortalsLimit()
        {
            const string limit = "{\"status\":0,\"error\":{\"message\":\"The number of Invoices/Records that can be  shown in a particular table/section has exceeded threshold, please go to Offline Download to view all invoice/records.\",\"error_cd\":\"RET11416\"}}";
            using (LocalWebApp portal = new LocalWebApp(r =>
                r.Url.AbsolutePath.EndsWith("/gstr2a/ctin") ? "{\"cpty\":[{\"stin\":\"29AAAAA0000A1Z5\",\"cname\":\"S1\"}]}"
                : r.Url.AbsolutePath.EndsWith("/gstr2a/b2ba") || r.Url.AbsolutePath.EndsWith("/gstr2a/cdna") || r.Url.AbsolutePath.EndsWith("/gstr2a/isd") ? limit
                : "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}"))
            {
                string errors = ReadGSTR2A(portal)[1];
                Assert.Contains("B2BA:Data cannot get without OTP", errors);
                Assert.Contains("CDNRA:Data cannot get without OTP", errors);
                Assert.Contains("ISD:Data cannot get without OTP", errors);
            }
        }

        /// <summary>GETGSTR2A's answer and TblError lines against portal. The setting comes from
        /// the program's config file, so the call runs in a domain whose config names the stand-in.</summary>
        private static string[] ReadGSTR2A(LocalWebApp portal)
        {
            string dir = NewDir();
            string config = Path.Combine(dir, "portal.config");
            File.WriteAllText(config, "<configuration><appSettings><add key=\"GstPortalUrl\" value=\"" + portal.Url
                + "\" /><add key=\"DBConnectTimeout\" value=\"1\" /></appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain("portal", null, new AppDomainSetup
            { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                domain.SetData("dir", dir);
                domain.DoCallBack(ReadGSTR2A);
                return new[] { (string)domain.GetData("answer"), (string)domain.GetData("errors") };
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void ReadGSTR2A()
        {
            GstOnlineActivity act = new GstOnlineActivity();
            act.LogFileFolder = (string)AppDomain.CurrentDomain.GetData("dir") + Path.DirectorySeparatorChar;
            AppDomain.CurrentDomain.SetData("answer", act.GETGSTR2A("C1", "4", "2017", "2", "33GSPTN0661G1ZC"));
            AppDomain.CurrentDomain.SetData("errors", string.Join("|", System.Linq.Enumerable.Select(act.TblError.Select(), r => r["Schedule"] + ":" + r["Error"])));
        }

        // The OTP is checked with the API service: only its "validated" answer counts.
        [Fact]
        public void ValidateOTP_TrustsOnlyTheValidatedAnswer()
        {
            using (LocalWebApp api = new LocalWebApp(r => r.QueryString["otp"] == "123456" ? "{\"status\":\"validated\"}" : "error: invalid otp"))
            {
                Assert.True(new GSTApiRequest("33GSPTN0661G1ZC", api.Url).ValidateOTP("user1", "33", "123456"));
                Assert.False(new GSTApiRequest("33GSPTN0661G1ZC", api.Url).ValidateOTP("user1", "33", "000000"));
            }
        }
    }
}
