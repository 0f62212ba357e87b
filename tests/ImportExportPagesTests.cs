using System;
using System.IO;
using System.Net;
using Xunit;
using static Tests.BrineVikSite;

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
            var cookies = site.DemoSession();
            Assert.Equal("{ \"status\":\"failed\", \"data\": \"From/To date must be between selected financial year !\" }", Body(site.Get("/BrineVik/utility.aspx?action=exportinvdata&year=2018&from=2018-03-31&to=2018-05-31&supplytype=out", cookies)));
        }

        // The Tally invoice import saves the uploaded master and day book as the files the Tally
        // reader opens and reads them through to their staging, where the database is asked.
        [Fact]
        public void TallyInvoiceImport_ReadsTheUploadsUpToTheStaging()
        {
            var cookies = site.DemoSession();
            var master = new[] { "masterXml", "masterXml.xml", "<ENVELOPE><BODY><IMPORTDATA><REQUESTDATA><TALLYMESSAGE><LEDGER NAME=\"Party A\"><PARENT>Sundry Debtors</PARENT></LEDGER></TALLYMESSAGE></REQUESTDATA></IMPORTDATA></BODY></ENVELOPE>" };
            var dayBook = new[] { "dayBook", "dayBook.xml", "<ENVELOPE><BODY><IMPORTDATA><REQUESTDATA><TALLYMESSAGE><VOUCHER><DATE>20240701</DATE><VOUCHERTYPENAME>Sales</VOUCHERTYPENAME><PARTYLEDGERNAME>Party A</PARTYLEDGERNAME></VOUCHER></TALLYMESSAGE></REQUESTDATA></IMPORTDATA></BODY></ENVELOPE>" };
            string tally = Path.Combine(site.SiteDir, "BrineVik", "TallyFiles");
            try
            {
                Assert.StartsWith("{\"status\":\"failed\",\"data\":\"Snix_Connect",
                    Body(site.PostForm("/BrineVik/ImportExport.aspx?dispatch=invoice&year=2024&period=4", cookies, master, dayBook)));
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
            var cookies = site.DemoSession();
            Assert.StartsWith("{ \"status\":\"failed\", \"data\":\"Snix_Connect", Body(site.Get("/BrineVik/ImportExport.aspx?dispatch=ledgeritem&year=2024&period=4", cookies)));
            File.Delete(Path.Combine(site.SiteDir, "BrineVik", "log", "logImp_10000379.txt"));
        }

        // Marking a year's Tally JSON files unread turns a month's read file back into its unread
        // one, also when a copy of the unread file is still beside it.
        [Fact]
        public void TallyMarkUnread_UnreadFileStillThere_MarksTheReadOneUnread()
        {
            string client = Path.Combine(site.SiteDir, "BrineVik", "JSONAnnualFiles", "10000379");
            string month = Path.Combine(client, "2023", "04");
            Directory.CreateDirectory(month);
            File.WriteAllText(Path.Combine(month, "R1_read.json"), "{\"b2b\":[]}");
            File.WriteAllText(Path.Combine(month, "R1.json"), "{\"b2b\":[]}");
            try
            {
                Assert.Equal("{\"codeNo\":\"10000379\" }", Body(site.Get("/BrineVik/TDLRedirect.aspx?GSTIN=27AAAAA0000A1Z5&Assyear=2023&codeno=10000379")));
                Assert.Equal("{\"b2b\":[]}", File.ReadAllText(Path.Combine(month, "R1.json")));
                Assert.False(File.Exists(Path.Combine(month, "R1_read.json")));
            }
            finally { Directory.Delete(client, true); }
        }

        // The challan export of the bulk challan page keeps the session's client: the paid
        // challan file read next is that client's, whatever code the export named.
        [Fact]
        public void ChallanExport_BulkPath_KeepsTheSessionClient()
        {
            var cookies = site.DemoSession();
            string gst = Path.Combine(site.SiteDir, "tempdata", "ChallanRegister", "GST");
            Directory.CreateDirectory(Path.Combine(gst, "10000379"));
            File.WriteAllText(Path.Combine(gst, "10000379", "ChallanPaidJSON.json"), "[]");
            try
            {
                Body(site.Post("/BrineVik/XLimport_ImportExportXL.aspx?dispatch=exportdwnchallan&retpath=bulkChallanImp.htm&codeno=10000380",
                    "text/plain", System.Text.Encoding.UTF8.GetBytes("{\"t\":[]}"), cookies));
                Assert.Equal("{\"status\":\"success\",\"data\":[]}", Body(site.Get("/BrineVik/XLimport_ImportExportXL.aspx?dispatch=get_gstnpaidchallanbulkfile", cookies)));
            }
            finally { Directory.Delete(Path.Combine(site.SiteDir, "tempdata", "ChallanRegister"), true); }
        }
    }
}
