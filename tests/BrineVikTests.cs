using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;
using static Tests.BrineVikSite;

namespace Tests
{
    /// <summary>Serves 001_BrineVik/site with its own start.sh (fastcgi-mono-server4 behind nginx)
    /// on free ports for the tests of this file, and stops it after them.</summary>
    public class BrineVikSite : IDisposable
    {
        public readonly int Port;
        /// <summary>The folder served, 001_BrineVik/site.</summary>
        public string SiteDir { get { return Path.Combine(Path.GetDirectoryName(script), "site"); } }
        readonly string script;
        readonly string run;

        public BrineVikSite()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "001_BrineVik", "start.sh")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            script = Path.Combine(dir, "001_BrineVik", "start.sh");
            Port = FreePort();
            run = Path.Combine(Path.GetTempPath(), "brinevik-test-" + Port);
            Assert.Equal(0, Run("start"));
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        int Run(string verb)
        {
            var psi = new ProcessStartInfo("/bin/sh", "\"" + script + "\" " + verb) { UseShellExecute = false };
            psi.EnvironmentVariables["BRINEVIK_PORT"] = Port.ToString();
            psi.EnvironmentVariables["BRINEVIK_FCGI_PORT"] = FreePort().ToString();
            psi.EnvironmentVariables["BRINEVIK_RUN"] = run;
            using (var p = Process.Start(psi))
            {
                p.WaitForExit(180000);
                return p.ExitCode;
            }
        }

        /// <summary>GET of a path of the site, redirects not followed; with cookies, in their session.</summary>
        public HttpWebResponse Get(string path, CookieContainer cookies = null)
        {
            return Send("GET", path, null, null, cookies);
        }

        /// <summary>POST of data as contentType to a path of the site, as Get answers.</summary>
        public HttpWebResponse Post(string path, string contentType, byte[] data, CookieContainer cookies = null)
        {
            return Send("POST", path, contentType, data, cookies);
        }

        HttpWebResponse Send(string method, string path, string contentType, byte[] data, CookieContainer cookies)
        {
            var req = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + path);
            req.Method = method;
            req.AllowAutoRedirect = false;
            req.Timeout = 120000;
            req.CookieContainer = cookies;
            if (data != null)
            {
                req.ContentType = contentType;
                using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
            }
            try { return (HttpWebResponse)req.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { return (HttpWebResponse)ex.Response; }
        }

        /// <summary>POST of a multipart form: each part { name, value } a field, { name, file name,
        /// content } a file, a value or content text or bytes.</summary>
        public HttpWebResponse PostForm(string path, CookieContainer cookies, params object[][] parts)
        {
            string boundary = "b" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            Action<object> write = v => { byte[] b = v as byte[] ?? Encoding.UTF8.GetBytes((string)v); body.Write(b, 0, b.Length); };
            foreach (object[] part in parts)
            {
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + part[0] + "\""
                    + (part.Length > 2 ? "; filename=\"" + part[1] + "\"\r\nContent-Type: application/octet-stream" : "") + "\r\n\r\n");
                write(part[part.Length - 1]);
                write("\r\n");
            }
            write("--" + boundary + "--\r\n");
            return Post(path, "multipart/form-data; boundary=" + boundary, body.ToArray(), cookies);
        }

        /// <summary>The session of the demo client that PreLoadPG.aspx sets.</summary>
        public CookieContainer DemoSession()
        {
            var cookies = new CookieContainer();
            Get("/BrineVik/PreLoadPG.aspx", cookies).Dispose();
            return cookies;
        }

        /// <summary>The text of a response, which it closes.</summary>
        public static string Body(HttpWebResponse r)
        {
            using (r) using (var s = new StreamReader(r.GetResponseStream())) return s.ReadToEnd();
        }

        public void Dispose() { Run("stop"); }
    }

    [Collection("127.0.0.1:8099")] // the tests that stand in for the portal on that port (the site's portal settings) run one at a time
    public class BrineVikTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public BrineVikTests(BrineVikSite site) { this.site = site; }

        [Fact]
        public void PreLoadPage_SetsDemoClientAndSendsToSetupUtility()
        {
            using (var r = site.Get("/BrineVik/PreLoadPG.aspx"))
            {
                Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                Assert.EndsWith("Setup/Utility.html?YearId=2018", r.Headers["Location"]);
            }
        }

        // The first page offered is the GST login: it opens a session on the portal (its stand-in
        // at the GstWebUrl/GstServicesUrl settings, 127.0.0.1:8099) and shows the captcha form,
        // whose image the page fetches from the portal in that session, from its login page.
        [Fact]
        public void Root_ShowsGstLoginFormWithCaptcha()
        {
            string referer = null;
            using (var portal = new LocalWebApp("http://127.0.0.1:8099/", r =>
            {
                if (r.Url.AbsolutePath != "/services/captcha")
                    return "<html></html>";
                referer = r.Headers["Referer"];
                return "GIF89a-captcha";
            }))
            {
                var cookies = new CookieContainer();
                string html = Body(site.Get("/", cookies));
                Assert.Contains("id=\"form1\"", html);
                Assert.Contains("id=\"txtCaptcha\"", html);
                Assert.Matches("id=\"imgCaptcha\"[^>]*src=\"GstLogin.aspx\\?Img=0[.,]\\d+", html);
                Assert.DoesNotContain("id=\"diverr\"", html);
                Assert.Contains("GET /services/login", portal.Seen.ToString());
                Assert.Equal("GIF89a-captcha", Body(site.Get("/BrineVik/GstLogin.aspx?Img=0.5", cookies)));
                Assert.Equal("http://127.0.0.1:8099/services/login", referer);
            }
        }

        // The GST ajax page refuses a caller that is not signed in with its own 401, which reaches
        // the caller as it is (no redirect to a sign-in page).
        [Fact]
        public void GstAjax_NotSignedIn_Answers401()
        {
            using (var r = site.Get("/BrineVik/Gst_GstAjax.aspx"))
            {
                Assert.Equal(HttpStatusCode.Unauthorized, r.StatusCode);
                Assert.Null(r.Headers["Location"]);
            }
        }

        // The CMP-08 page answers LOGOUT to a caller that is not signed in, whatever client code
        // the request names.
        [Fact]
        public void Cmp08Page_NotSignedIn_AnswersLogout()
        {
            Assert.Equal("LOGOUT", Body(site.Get("/BrineVik/GSTR4_cmp_ajax.aspx?rqby=chrome&codeno=10000379&AssYear=2018&Period=4&RqType=GETDATA")));
        }

        // The attachment page's import button saves the chosen file beside the site and keeps its
        // name in the session, which the page then gives back (flag=1).
        [Fact]
        public void AttachmentPage_ImportButton_SavesFile()
        {
            var cookies = new CookieContainer();
            string html = Body(site.Get("/BrineVik/frmRepATT.aspx", cookies));
            string name = "att-" + Guid.NewGuid().ToString("N") + ".txt";
            var parts = new System.Collections.Generic.List<object[]>();
            foreach (string field in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
            {
                var m = System.Text.RegularExpressions.Regex.Match(html, "id=\"" + field + "\" value=\"([^\"]*)\"");
                if (m.Success)
                    parts.Add(new object[] { field, m.Groups[1].Value });
            }
            parts.Add(new object[] { "BtnImport", "Import" });
            parts.Add(new object[] { "FileUpload1", name, "attached" });
            Assert.Contains("window.close()", Body(site.PostForm("/BrineVik/frmRepATT.aspx", cookies, parts.ToArray())));
            Assert.Equal(name, Body(site.Get("/BrineVik/frmRepATT.aspx?flag=1", cookies)));
            string saved = Path.Combine(site.SiteDir, "BrineVik", "Attfile", name);
            Assert.Equal("attached", File.ReadAllText(saved));
            File.Delete(saved);
        }

        // The signing page of a return file keeps the file type asked for (upper case) for its script.
        [Fact]
        public void FileGstrPage_KeepsFileTypeForSigning()
        {
            string html = Body(site.Get("/BrineVik/GSTApi/FileGSTR.aspx?file_type=gstr3b"));
            Assert.Matches("id=\"hdnFType\"[^>]*value=\"GSTR3B\"|value=\"GSTR3B\"[^>]*id=\"hdnFType\"", html);
        }

        // The GSTR-2A/2B comparison page answers JSON by the request's dispatch; a request naming
        // none ends with an empty JSON answer (no database is asked).
        [Fact]
        public void Gstr2A2BPage_WithoutDispatch_AnswersEmptyJson()
        {
            using (var r = site.Get("/BrineVik/GSTR1_GSTR2A_2B.aspx"))
            {
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                Assert.StartsWith("application/json", r.ContentType);
                Assert.Equal("", Body(r));
            }
        }

        // The GSTR-2B record-wise download of the hand-mapped invoices (MAPINVOICE) covers every
        // supplier when the request names none: it goes past the request to the client master,
        // where it stops without a database.
        [Fact]
        public void Gstr2BMapInvoiceDownload_WithoutSupplier_ReachesTheClientMaster()
        {
            var cookies = site.DemoSession();
            string body = Body(site.Get("/BrineVik/GSTR1_excelFile_2B.aspx?action=GSTR_2B_Recon_recordwise&aAction=MAPINVOICE&year=2023&period=4&filter=1", cookies));
            Assert.Contains("Snix_Connect", body);
            Assert.Contains("print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE", body);
        }

        // Saving remarks on the GSTR-2A/2B comparison page tells the client when the database
        // did not take them (here: no database answers).
        [Fact]
        public void Gstr2A2BPage_RemarkSaveNotStored_AnswersFailed()
        {
            var cookies = site.DemoSession();
            string body = Body(site.Post("/BrineVik/GSTR1_GSTR2A_2B.aspx", "text/plain", Encoding.UTF8.GetBytes("{\"dispatch\":\"remarksave\",\"year\":2023,\"items\":[" +
                "{\"Id\":1,\"Period\":4,\"SourceDB\":2023,\"RowOf\":\"soft\",\"Nature\":\"B2B\",\"Remark\":\"checked\"}]}"), cookies));
            Assert.Equal("failed", (string)Newtonsoft.Json.Linq.JObject.Parse(body)["status"]);
        }

        // Matching an IMPG entry by hand answers JSON the client can read, also when the database
        // refuses the match.
        [Fact]
        public void Gstr2BImpgPage_MapMatchedRefused_AnswersFailedJson()
        {
            var cookies = site.DemoSession();
            string body = Body(site.Post("/BrineVik/GSTR1_GSTR2BImpgReconSmry.aspx?action=mapmatched", "text/plain",
                Encoding.UTF8.GetBytes("{\"year\":2023,\"GSTNUId\":1,\"GSTNPeriod\":4,\"SOFTUId\":2,\"SOFTPeriod\":4}"), cookies));
            Assert.Equal("failed", (string)Newtonsoft.Json.Linq.JObject.Parse(body)["status"]);
        }

        // The ITC utilisation page and the Tally day book upload refuse a request naming no action.
        [Fact]
        public void UtilizationPage_WithoutAction_RefusesUrl()
        {
            Assert.Equal("Invalid use of url !", Body(site.Get("/BrineVik/utilization.aspx")));
        }

        // The state VAT import keeps the posted table as XML; it drops the "91 " country code
        // before a mobile number, and no "91 " elsewhere in the text.
        [Fact]
        public void SaveImportData_DropsOnlyThePhoneCountryCode()
        {
            var cookies = site.DemoSession();
            string html = "<table><tr><td>Since 1991 </td><td>Plot 91 Sector 4</td><td>91 9876543210</td></tr></table>";
            Body(site.Post("/BrineVik/PostFile_frmSaveImportData.aspx?typ=HRVat_GST_Test&AssYear=2018", "text/plain", Encoding.UTF8.GetBytes(Uri.EscapeDataString(html)), cookies));
            string saved = Path.Combine(site.SiteDir, "PData", "BrineVik", "2018", "10000379", "ViewFrom_HRVat_GST_Test");
            string xml = File.ReadAllText(saved + ".xml");
            File.Delete(saved + ".xml");
            File.Delete(saved + ".htm");
            Assert.Contains(">Since 1991<", xml);
            Assert.Contains(">Plot 91 Sector 4<", xml);
            Assert.Contains(">9876543210<", xml);
        }

        [Fact]
        public void FileUploadPage_WithoutDispatch_AnswersFailedJson()
        {
            Assert.Equal("{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}", Body(site.Get("/BrineVik/fileupload.aspx")));
        }
    }

    public class GstSummaryTests
    {
        // The portal's GSTR summary (loadType 1) merged into the books' one: the section takes the
        // portal totals, its counterparties are matched on GSTIN or added; a later books load
        // (loadType 2) fills the db side of the same counterparty.
        [Fact]
        public void PortalSummaryMergesCounterpartiesByGstin()
        {
            var books = new gstSummery2();
            books.AddSecSum("B2B", "B2B Invoices");
            var portal = new gstSummery2();
            portal.section_summary = new[] { new gstSummery2.section_summary1 { sec_nm = "B2B", ttl_val = "100",
                cpty_sum = new[] { new gstSummery2.cpty_sum1 { ctin = "27AAAAA0000A1Z5", ttl_val = "60" },
                                   new gstSummery2.cpty_sum1 { ctin = "29BBBBB1111B1Z5", ttl_val = "40" } } } };
            books.LoadObject(portal, 1);
            var again = new gstSummery2();
            again.section_summary = new[] { new gstSummery2.section_summary1 { sec_nm = "B2B", db_ttl_val = "55",
                cpty_sum = new[] { new gstSummery2.cpty_sum1 { ctin = "27aaaaa0000a1z5", db_ttl_val = "55" } } } };
            books.LoadObject(again, 2);

            var c = books.section_summary[0].cpty_sum;
            Assert.Equal("100.00", books.section_summary[0].ttl_val);
            Assert.Equal(2, c.Length);
            Assert.Equal("60.00", c[0].ttl_val);
            Assert.Equal("55.00", c[0].db_ttl_val);
            Assert.Equal("40.00", c[1].ttl_val);
        }
    }
}
