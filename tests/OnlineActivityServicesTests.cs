using System;
using Handler;
using Xunit;

namespace Tests
{
    [Collection("127.0.0.1:8099")]
    public class OnlineActivityServicePageTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public OnlineActivityServicePageTests(BrineVikSite site) { this.site = site; }

        // The online-activity service page's cash ledger: the portal's payment host is the setting
        // GstPaymentUrl (the site's stand-in, 127.0.0.1:8099); the portal's answer comes back
        // wrapped as the page's success, and the page signs out of the portal after it.
        [Fact]
        public void CashLedger_AsksThePaymentHostAndPassesItsAnswerOn()
        {
            const string ledger = "{\"status\":1,\"data\":{\"fr_dt\":\"01/04/2019\",\"to_dt\":\"30/04/2019\",\"tr\":[{\"igst\":{\"tx\":100}}]}}";
            using (var portal = new LocalWebApp("http://127.0.0.1:8099/", r => r.Url.AbsolutePath == "/payment/auth/api/cashdetls" ? ledger : "<html></html>"))
            {
                Assert.Equal("{\"status\":\"success\",\"data\":" + ledger + "}",
                    BrineVikSite.Body(site.Get("/BrineVik/OnlineActivity_servicepage.aspx?action=get_gstnServCashledgerdata&fromdate=01/04/2019&todate=30/04/2019&islogout=true")));
                Assert.Contains("GET /payment/auth/api/cashdetls?fdate=01/04/2019&tdate=30/04/2019", portal.Seen.ToString());
                Assert.Contains("GET /services/logout", portal.Seen.ToString());
            }
        }
    }

    public class GstrbControllerTests
    {
        // 004's GSTRB controller, action "turnover": the turnover of a GSTIN for a year is read
        // from the portal's services host (the setting GstServicesUrl) and its answer is the
        // response's data.
        [Fact]
        public void Turnover_ReadsTheServicesHostIntoTheResponse()
        {
            using (LocalWebApp portal = new LocalWebApp(r => r.Url.AbsolutePath == "/services/auth/api/get/turnover"
                ? "{\"status\":1,\"data\":{\"fy\":\"2019-20\",\"aato\":\"Slab: Rs. 1.5 Cr. to 5 Cr.\"}}" : "<html></html>"))
            {
                AppDomain domain = portal.DomainWithSettings("gstrb", "GstServicesUrl");
                try
                {
                    domain.DoCallBack(Turnover);
                    Assert.Equal("{\"status\":1,\"data\":{\"fy\":\"2019-20\",\"aato\":\"Slab: Rs. 1.5 Cr. to 5 Cr.\"}}", domain.GetData("data"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
                Assert.Contains("POST /services/auth/api/get/turnover", portal.Seen.ToString());
            }
        }

        private static void Turnover()
        {
            HandlerCommon.nvc = new System.Collections.Specialized.NameValueCollection
            { { "ActionType", "turnover" }, { "GSTIN", "27AAAPA1234A1Z5" }, { "fy", "2019-20" } };
            HandlerCommon.Resp = new Responses();
            new GstHandler.Controller.OnlineActivity.GSTRB().Load();
            AppDomain.CurrentDomain.SetData("data", HandlerCommon.Resp.data);
        }
    }
}
