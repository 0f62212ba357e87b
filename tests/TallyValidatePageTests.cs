using System;
using System.IO;
using System.Net;
using System.Reflection;
using Xunit;
using static Tests.BrineVikSite;

namespace Tests
{
    public class TallyValidatePageTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public TallyValidatePageTests(BrineVikSite site) { this.site = site; }

        static string Get(BrineVikSite site, string query)
        {
            using (var r = site.Get("/BrineVik/TallyImport_invoice_ValidateTallyImport.aspx?" + query, site.DemoSession()))
            using (var s = new StreamReader(r.GetResponseStream()))
            {
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                return s.ReadToEnd();
            }
        }

        // The tax mismatch of the staged vouchers is asked of the database; without one the page
        // answers the failure of that step.
        [Fact]
        public void TaxMismatch_ReachesTheDatabase()
        {
            Assert.StartsWith("{ \"status\":\"failed\", \"data\":\"Snix_Connect",
                Get(site, "dispatch=tax_mismatch&year=2019&period=7&formno=GSTR1"));
        }

        // With the period's Tally folder empty, the mapping check names the first file missing.
        [Fact]
        public void Mapping_EmptyTallyFolder_AccountMasterMissing()
        {
            string year = Path.Combine(site.SiteDir, "BrineVik", "TallyFiles", "2019");
            try
            {
                Assert.Equal("{ \"status\":\"failed\", \"data\":\"account master is missing\" }",
                    Get(site, "dispatch=mapping&year=2019&period=7"));
            }
            finally
            {
                if (Directory.Exists(year))
                    Directory.Delete(year, true);
                string files = Path.GetDirectoryName(year);
                if (Directory.Exists(files) && Directory.GetFileSystemEntries(files).Length == 0)
                    Directory.Delete(files);
            }
        }

        // The Tally invoice export answers its failure instead of the page's own markup: without
        // a database the export's data set holds no table.
        [Fact]
        public void InvoiceExport_AnswersItsFailure()
        {
            try
            {
                Assert.Equal("{ \"status\":\"failed\", \"data\":\"Cannot find table 0.\"}",
                    Body(site.Get("/BrineVik/TallyImport_invoice_export_import.aspx?dispatch=excelExport&year=2019&period=7&supply_type=out", site.DemoSession())));
            }
            finally
            {
                File.Delete(Path.Combine(site.SiteDir, "BrineVik", "log", "log_10000379.txt"));   // the page's own log
            }
        }

        // The template zip of the xlsx export is saved as the bytes the server sent: no padding,
        // and an archive over a megabyte whole.
        [Fact]
        public void TemplateZipDownload_SavesTheBytesSent()
        {
            MethodInfo fetch = typeof(BrineVik_TallyImport_invoice_export_import).GetMethod("getzipfilepath", BindingFlags.Instance | BindingFlags.NonPublic);
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tally-template-" + Guid.NewGuid().ToString("N") + ".zip");
            foreach (string sent in new[] { "PK small template", new string('x', 1200000) })
                using (var server = new LocalWebApp(r => sent))
                {
                    try
                    {
                        fetch.Invoke(new BrineVik_TallyImport_invoice_export_import(), new object[] { server.Url + "gst/GSTR.zip", file });
                        Assert.Equal(sent, File.ReadAllText(file));
                    }
                    finally
                    {
                        File.Delete(file);
                    }
                }
        }
    }
}
