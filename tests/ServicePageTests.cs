using System;
using GSTREFiling;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    public class ServicePageTests
    {
        // The GSTR-2B read of the 3B/2B service page: the portal's 2B host is the setting
        // Gstr2BUrl; the first answer counts the files (data.fc, read through GSTRJson.GSTR2B as
        // the page does), and each file is asked for by its number.
        [Fact]
        public void Gstr2BRead_AsksThe2BHostForThePeriodAndItsFiles()
        {
            using (LocalWebApp portal = new LocalWebApp(r => r.Url.AbsolutePath == "/gstr2b/auth/api/gstr2b/getjson"
                ? "{\"chksum\":\"C1\",\"data\":{\"gstin\":\"27AAAAA0000A1Z5\",\"rtnprd\":\"" + r.QueryString["rtnprd"] + "\",\"fc\":" + (r.QueryString["fn"] ?? "3") + "}}"
                : "<html></html>"))
            {
                AppDomain domain = portal.DomainWithSettings("gstr2b", "Gstr2BUrl");
                try
                {
                    domain.DoCallBack(Read2B);
                    Assert.Equal(3, domain.GetData("fc"));
                    Assert.Equal("012024", domain.GetData("rtnprd"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
                Assert.Contains("GET /gstr2b/auth/api/gstr2b/getjson?rtnprd=012024" + Environment.NewLine, portal.Seen.ToString());
                Assert.Contains("GET /gstr2b/auth/api/gstr2b/getjson?rtnprd=012024&fn=2", portal.Seen.ToString());
            }
        }

        private static void Read2B()
        {
            GstOnlineActivity act = new GstOnlineActivity();
            GSTRJson.GSTR2B.Gstr2B first = JsonConvert.DeserializeObject<GSTRJson.GSTR2B.Gstr2B>(act.GetGSTR2Bdata("1", 2024, 0, "M"));
            AppDomain.CurrentDomain.SetData("fc", first.data.fc);
            AppDomain.CurrentDomain.SetData("rtnprd", first.data.rtnprd);
            act.GetGSTR2Bdata("1", 2024, 2, "M");
        }
    }

    /// <summary>The 3B/2B service page on the started site.</summary>
    public class ServicePageSiteTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public ServicePageSiteTests(BrineVikSite site) { this.site = site; }

        // A mailed sheet import asked for by a signed-in client unpacks into that client's folder,
        // whatever code the request names (the zip path itself needs the database).
        [Theory]
        [InlineData("gstr3bxlimport")]
        [InlineData("XLSImport")]
        public void MailedSheetImport_SignedIn_UsesTheSessionClient(string action)
        {
            var cookies = new System.Net.CookieContainer();
            string postxls = System.IO.Path.Combine(site.SiteDir, "Postxls");
            try
            {
                Assert.Equal("10000379", BrineVikSite.Body(site.Get("/BrineVik/bulkajax.aspx?ActionType=SETCODE&codeno=10000379&YearId=2024", cookies)));
                BrineVikSite.Body(site.Get("/BrineVik/servicepage.aspx?action=" + action + "&codeno=10000380&period=04&finyear=2024&emailUniqueId=1&ReturnType=GSTR1", cookies));
                Assert.True(System.IO.Directory.Exists(System.IO.Path.Combine(postxls, "10000379")));
                Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(postxls, "10000380")));
            }
            finally
            {
                if (System.IO.Directory.Exists(postxls)) System.IO.Directory.Delete(postxls, true);
                System.IO.File.Delete(System.IO.Path.Combine(site.SiteDir, "BrineVik", "bulkajax.txt"));   // the page's own log
            }
        }
    }
}
