using System.IO;
using System.Net;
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
    }
}
