using System;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

namespace Tests
{
    public class ImportExportPagesTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public ImportExportPagesTests(BrineVikSite site) { this.site = site; }

        // The utility page refuses an invoicing export whose dates leave the financial year asked
        // for, before any export runs (the session's client comes from PreLoadPG).
        [Fact]
        public void UtilityInvoicingExport_DatesOutsideYear_Refused()
        {
            var cookies = new CookieContainer();
            site.Get("/BrineVik/PreLoadPG.aspx", cookies).Dispose();
            using (var r = site.Get("/BrineVik/utility.aspx?action=exportinvdata&year=2018&from=2018-03-31&to=2018-05-31&supplytype=out", cookies))
            using (var s = new StreamReader(r.GetResponseStream()))
                Assert.Equal("{ \"status\":\"failed\", \"data\": \"From/To date must be between selected financial year !\" }", s.ReadToEnd());
        }

        // The Tally invoice import saves the uploaded master and day book as the files the Tally
        // reader opens and reads them through to their staging, where the database is asked.
        [Fact]
        public void TallyInvoiceImport_ReadsTheUploadsUpToTheStaging()
        {
            var cookies = new CookieContainer();
            site.Get("/BrineVik/PreLoadPG.aspx", cookies).Dispose();
            string boundary = "b" + Guid.NewGuid().ToString("N"), body = "";
            foreach (string[] f in new[] { new[] { "masterXml", "<ENVELOPE><BODY><IMPORTDATA><REQUESTDATA><TALLYMESSAGE><LEDGER NAME=\"Party A\"><PARENT>Sundry Debtors</PARENT></LEDGER></TALLYMESSAGE></REQUESTDATA></IMPORTDATA></BODY></ENVELOPE>" },
                new[] { "dayBook", "<ENVELOPE><BODY><IMPORTDATA><REQUESTDATA><TALLYMESSAGE><VOUCHER><DATE>20240701</DATE><VOUCHERTYPENAME>Sales</VOUCHERTYPENAME><PARTYLEDGERNAME>Party A</PARTYLEDGERNAME></VOUCHER></TALLYMESSAGE></REQUESTDATA></IMPORTDATA></BODY></ENVELOPE>" } })
                body += "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f[0] + "\"; filename=\"" + f[0] + ".xml\"\r\nContent-Type: text/xml\r\n\r\n" + f[1] + "\r\n";
            var req = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + site.Port + "/BrineVik/ImportExport.aspx?dispatch=invoice&year=2024&period=4");
            req.Method = "POST";
            req.CookieContainer = cookies;
            req.ContentType = "multipart/form-data; boundary=" + boundary;
            byte[] data = Encoding.UTF8.GetBytes(body + "--" + boundary + "--\r\n");
            using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
            string tally = Path.Combine(site.SiteDir, "BrineVik", "TallyFiles");
            try
            {
                using (var r = (HttpWebResponse)req.GetResponse())
                using (var s = new StreamReader(r.GetResponseStream()))
                    Assert.StartsWith("{\"status\":\"failed\",\"data\":\"Snix_Connect", s.ReadToEnd());
                string dir = Path.Combine(tally, "2024", "10000379", "04", "TaxableSupplies");
                Assert.True(File.Exists(Path.Combine(dir, "Master.xml")) && File.Exists(Path.Combine(dir, "DayBook.xml")));
                Assert.Contains("ProcessFiles", File.ReadAllText(Path.Combine(site.SiteDir, "BrineVik", "xlerror.txt")));
            }
            finally
            {
                if (Directory.Exists(tally))
                    Directory.Delete(tally, true);
                File.Delete(Path.Combine(site.SiteDir, "BrineVik", "xlerror.txt"));   // the page's own error log
                File.Delete(Path.Combine(site.SiteDir, "BrineVik", "log", "logImp_10000379.txt"));
            }
        }

        // The ledger mapping screen asks usp_gst_ImportExportData for its ledgers; without a
        // database the page answers the failure of that step.
        [Fact]
        public void TallyLedgerMapping_ReachesTheDatabase()
        {
            var cookies = new CookieContainer();
            site.Get("/BrineVik/PreLoadPG.aspx", cookies).Dispose();
            using (var r = site.Get("/BrineVik/ImportExport.aspx?dispatch=ledgeritem&year=2024&period=4", cookies))
            using (var s = new StreamReader(r.GetResponseStream()))
                Assert.StartsWith("{ \"status\":\"failed\", \"data\":\"Snix_Connect", s.ReadToEnd());
            File.Delete(Path.Combine(site.SiteDir, "BrineVik", "log", "logImp_10000379.txt"));
        }
    }
}
