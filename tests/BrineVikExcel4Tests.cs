using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;
using static Tests.BrineVikSite;

namespace Tests
{
    public class BrineVikExcel4Tests
    {
        static object Call(object page, string name, params object[] args)
        {
            return page.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(page, args);
        }

        // GSTR-4A party-wise reconciliation: each line's Status column names the side it is missing
        // from (the page reconciles inward supplies unless told otherwise), note lines show their
        // type, and the match level says what agreed.
        [Fact]
        public void Gstr4APartywiseLineStatus()
        {
            var page = new BrineVik_GSTR1_excelFile4();
            Assert.Equal("Partly Mat", Call(page, "GetStatusF", "Modify", 1, 1));
            Assert.Equal("Not in 4A", Call(page, "GetStatusF", "", 0, 1));
            Assert.Equal("Credit", Call(page, "GetDebitCredit", "c"));
            Assert.Equal("Inv No, Taxable Value & Tax", Call(page, "fnMatchLevelText", "1A"));
        }

        // Rate-wise GSTR-3B/books comparison: a month's figures go to its sheet (the financial
        // year's months from sheet 2; 2017-18 starts in July) and a rate to its row.
        [Fact]
        public void RatewiseComparisonSheetAndRow()
        {
            var page = new BrineVik_GSTR1_excelFile4();
            Assert.Equal(2, Call(page, "getSheetnoRatewise", "07", 2017));
            Assert.Equal(13, Call(page, "getSheetnoRatewise", "3", 2019));
            Assert.Equal(11, Call(page, "getRownoRatewise", 18m, "B2B"));
        }

        // GSTR-9 annual return workbook: the source of each total and the period labels.
        [Fact]
        public void Gstr9TotalsSourceAndPeriod()
        {
            var page = new BrineVik_GSTR1_excelFile4();
            Assert.Equal("Feeded in GSTR-9", Call(page, "get_TotalAsPer", "DB"));
            Assert.Equal("Apr,2019", Call(page, "getMonthYearL2", "042019"));
            Assert.Equal("January ,2020", Call(page, "getPeriodQRMP_selfAss", 2019, "02", 1));
        }
    }

    public class BrineVikPortalImportTests
    {
        // The Bihar VAT dealer import takes two accounts at the same branch: the page is read
        // through and the import goes on to the database (absent here) instead of stopping at the
        // second account's branch. The page's import is called on its own (the site's request
        // validation refuses a form field holding markup).
        [Fact]
        public void BiharVatImport_TwoAccountsAtOneBranch()
        {
            string row = "<tr><td>Main Road</td><td>1</td><td>{0}</td><td>Current</td><td>SBI</td><td>SBI Main Road Patna</td></tr>";
            string html = "<table border=0><tbody><tr><td>Father</td><td>X</td></tr></tbody></table>"
                + "<table border=0><tbody><tr><td>Since</td><td>01/04/2010</td></tr></tbody></table>"
                + "<table border=0><tbody><tr><td>Address</td><td>Road 1, Patna</td></tr></tbody></table><table border=0></table><table border=0></table>"
                + "<table border=0><tbody><tr><td>Name</td><td>Dealer</td><td>Mobile</td><td>9000000000</td></tr><tr><td>Locality</td><td>Patna</td><td>Code</td><td>P1</td></tr>"
                + "<tr><td></td><td></td><td>TIN</td><td>10AAAAA0000A1Z5</td></tr><tr><td>Email</td><td>d@x.in</td></tr></tbody></table><table border=0></table><table border=0></table>"
                + "<table border=0><tbody><tr><th>Branch</th></tr>" + string.Format(row, "111") + string.Format(row, "222") + "</tbody></table>"
                + "<table border=0></table><table border=0><tbody><tr><th>TIN</th></tr></tbody></table>";
            var page = new BrineVik_PostFile_ImportPortalData();
            var output = new StringWriter();
            BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
            Type pageType = typeof(BrineVik_PostFile_ImportPortalData).BaseType;   // System.Web.UI.Page
            pageType.GetField("_response", field).SetValue(page, Activator.CreateInstance(pageType.Assembly.GetType("System.Web.HttpResponse"), output));
            typeof(BrineVik_PostFile_ImportPortalData).GetField("nvc", field).SetValue(page, new System.Collections.Specialized.NameValueCollection { { "data", html }, { "year", "2019" } });
            typeof(BrineVik_PostFile_ImportPortalData).GetField("CodeNo", field).SetValue(page, "10000379");
            typeof(BrineVik_PostFile_ImportPortalData).GetMethod("ImportBRVatRegistrationDetail", field).Invoke(page, null);
            Assert.StartsWith("<br/><br/><br/><center><h3>Failed to import details from portal<br />Unable to import data<br />", output.ToString());
        }
    }

    public class BrineVikExcel4PageTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public BrineVikExcel4PageTests(BrineVikSite site) { this.site = site; }

        // GSTR-4A party-wise exports in CSV answer the invoice CSV and keep the note CSV in the
        // client's folder; the same request with printnote=1 answers that note CSV, for the
        // Format2 rate-wise layout and the portal-side layout as for the portal-side rate-wise one.
        [Fact]
        public void Gstr4APartywiseNoteRequest_AnswersTheKeptNoteCsv()
        {
            var cookies = site.DemoSession();
            string dir = Path.Combine(site.SiteDir, "BrineVik", "Format", "TMP_10000379_1");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "10000379_tmp_note.csv"), "Note No,Note Date\r\nCN1,01/04/2023\r\n");
            try
            {
                foreach (string action in new[] { "GSTR_4A_Recon_partywise&tmptype=1&ratewiseflag=1", "GSTR_4A_Recon_partywise4a", "GSTR_4A_Recon_partywise4a&ratewiseflag=1" })
                {
                    string body = Body(site.Get("/BrineVik/GSTR1_excelFile4.aspx?action=" + action + "&printnote=1&year=2023&period=0&filter=1&nature=b2b", cookies));
                    Assert.Equal("CSV Note No,Note Date\r\nCN1,01/04/2023\r\n", Encoding.ASCII.GetString(Convert.FromBase64String(body)));
                }
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
