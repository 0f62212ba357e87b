using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The home page every company opens into (GstHome), the online-activity ajax
    /// page (GstAjx) and the handler of the GSTR-9 screens it opens, on the started site.</summary>
    public class GstHomePagesTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public GstHomePagesTests(BrineVikSite site) { this.site = site; }

        static string Body(HttpWebResponse r)
        {
            using (r) using (var s = new StreamReader(r.GetResponseStream()))
            {
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                return s.ReadToEnd();
            }
        }

        // The start page sends a company's GST work to the home page; there a ribbon call answers
        // the ribbon's JSON, which, with no database, carries the error of the page's start-up
        // check (the company's ginfo read gets no table back).
        [Fact]
        public void StartPage_ToGst_OpensHomePage_RibbonAnswersStartupError()
        {
            var start = JObject.Parse(Body(site.Get("/BrineVik/_Default.aspx?action=ajax&subaction=to_gst&codeno=C1&year=2024")));
            string home = (string)start["data"];
            Assert.StartsWith("GstHome.aspx?swId=16&CodeNo=C1&", home);
            var ribbon = JObject.Parse(Body(site.Get("/BrineVik/" + home + "&ribbon_optionid=160028")));
            Assert.Equal("0", (string)ribbon["_result"]);
            Assert.Equal("Cannot find table 0.", (string)ribbon["_alert"]);
        }

        // The invoice option asks the browser to create the missing yearly databases once; when
        // they are still missing on the next load of the same session, the page says the update
        // failed instead of asking again (no database here, so none is ever found).
        [Fact]
        public void InvoiceHome_DatabasesStillMissingOnNextLoad_ShowsUpdateFailed()
        {
            var cookies = new CookieContainer();
            Assert.Contains("updateDB(", Body(site.Get("/BrineVik/GstHome.aspx?optionId=7", cookies)));
            Assert.Contains("Database update failed", Body(site.Get("/BrineVik/GstHome.aspx?optionId=7", cookies)));
        }

        // The page's own background call to refresh a GSTIN's details (RegType 7010) answers "ok"
        // (the GSTIN search is not set here, so nothing leaves the machine).
        [Fact]
        public void GstAjx_RefreshGstinDetails_AnswersOk()
        {
            Assert.Equal("ok", Body(site.Get("/BrineVik/GstAjx.aspx?RegType=7010&ctin=27AAAAA0000A1Z5")));
        }

        // The GSTR-9 screens' handler sends the session's company to the filing form of GSTR-9,
        // which returns to the GSTR-9 screen.
        [Fact]
        public void Gstr9Handler_FilingForm_ReturnsToGstr9Screen()
        {
            using (var r = site.Get("/BrineVik/Gstr9/Gstr9.ashx?exeType=18&Form=9&year=2024", site.DemoSession()))
            {
                Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                Assert.EndsWith("/master/OfficeAssistance/ReturnFilingForm.aspx?ExitForm=~/BrineVik/Gstr9/formGstr9.htm", r.Headers["Location"]);
            }
        }
    }
}
