using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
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
            var seen = new StringBuilder();
            var portal = new HttpListener();
            portal.Prefixes.Add("http://127.0.0.1:8099/");
            portal.Start();
            new Thread(() =>
            {
                while (portal.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = portal.GetContext(); } catch { return; }
                    lock (seen) seen.AppendLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
                    byte[] b = Encoding.UTF8.GetBytes(ctx.Request.Url.AbsolutePath == "/payment/auth/api/cashdetls" ? ledger : "<html></html>");
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            try
            {
                using (var r = site.Get("/BrineVik/OnlineActivity_servicepage.aspx?action=get_gstnServCashledgerdata&fromdate=01/04/2019&todate=30/04/2019&islogout=true"))
                using (var s = new StreamReader(r.GetResponseStream()))
                    Assert.Equal("{\"status\":\"success\",\"data\":" + ledger + "}", s.ReadToEnd());
                lock (seen)
                {
                    Assert.Contains("GET /payment/auth/api/cashdetls?fdate=01/04/2019&tdate=30/04/2019", seen.ToString());
                    Assert.Contains("GET /services/logout", seen.ToString());
                }
            }
            finally { portal.Close(); }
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
