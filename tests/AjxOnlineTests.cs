using System;
using System.IO;
using System.Linq;
using System.Net;
using GSTREFiling;
using Xunit;

namespace Tests
{
    public class AjxOnlineTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public AjxOnlineTests(BrineVikSite site) { this.site = site; }

        // Every action of the page starts from the client's GSTIN in the client master: without
        // a database the GSTR-1 download stops there, before any portal read.
        [Fact]
        public void Gstr1Download_StopsAtTheClientMasterWithoutADatabase()
        {
            using (HttpWebResponse r = site.Get("/BrineVik/ajxOnline.aspx?Action2Fire=GET1JSON&CodeNo=C1&AssYear=2017&Period=4"))
            using (StreamReader sr = new StreamReader(r.GetResponseStream()))
            {
                string body = sr.ReadToEnd();
                Assert.Equal(HttpStatusCode.InternalServerError, r.StatusCode);
                Assert.Contains("Snix_Connect", body);
                Assert.Contains("EvraNia.Coffice.GetClientDetail", body);
                Assert.Contains("BrineVik_ajxOnline.Page_Load", body);
            }
        }

        // With no offline file ready, GSTR-1 is read section by section from the portal (the
        // setting GstPortalUrl): B2B supplier by supplier as its first answer lists them; a
        // section with nothing in it is passed by, another portal error is kept for its section.
        [Fact]
        public void Gstr1WithoutOtp_ReadsCounterpartiesAndKeepsPortalErrors()
        {
            using (LocalWebApp portal = new LocalWebApp(r =>
            {
                string sec = r.QueryString["sec_name"];
                if (sec == "B2B" && r.QueryString["ctin"] == null)
                    return "{\"status\":1,\"data\":{\"sec_nm\":\"B2B\",\"cpty_sum\":[{\"ctin\":\"27AAAAA0000A1Z5\"}]}}";
                if (sec == "B2B")
                    return "{\"status\":1,\"data\":{\"b2b\":[{\"ctin\":\"27AAAAA0000A1Z5\",\"inv\":[{\"inum\":\"S1\"}]}]}}";
                if (sec == "HSN")
                    return "{\"status\":0,\"error\":{\"errorCode\":\"AUTH4033\",\"message\":\"Session expired\"}}";
                return "{\"status\":0,\"error\":{\"errorCode\":\"RET13509\",\"message\":\"No Invoices found for the provided Inputs\"}}";
            }))
            {
                AppDomain domain = portal.DomainWithSettings("gstr1wotp", "GstPortalUrl");
                try
                {
                    domain.DoCallBack(ReadGstr1);
                    string errors = (string)domain.GetData("errors");
                    Assert.Contains("HSN:Session expired", errors);
                    Assert.DoesNotContain("No Invoices", errors);
                    Assert.Equal("", domain.GetData("answer"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
                string seen = portal.Seen.ToString();
                Assert.Contains("GET /returns/auth/api/offline/download/generate?flag=1&rtn_prd=042017&rtn_typ=GSTR1", seen);
                Assert.Contains("GET /returns/auth/api/gstr1/invoice?rtn_prd=042017&sec_name=B2B&ctin=27AAAAA0000A1Z5", seen);
            }
        }

        private static void ReadGstr1()
        {
            GstOnlineActivity act = new GstOnlineActivity();
            AppDomain.CurrentDomain.SetData("answer", act.GetGstr1WithOutOTP("C1", "4", "2017", "1", "27BBBBB0000B1Z5"));
            AppDomain.CurrentDomain.SetData("errors", string.Join("|", act.TblError.Select().Select(e => e["Schedule"] + ":" + e["Error"])));
        }

        // The GSTR-9 table 8A file of 2017-18 (period March 2018) is saved where the compare page
        // opens it: log/<codeno>/<year>/GSTR98A.zip under the page's folder.
        [Fact]
        public void Gstr9Table8A_IsSavedWhereTheComparePageOpensIt()
        {
            using (LocalWebApp portal = new LocalWebApp(r => "PK\u0003\u0004-8A"))
            {
                AppDomain domain = portal.DomainWithSettings("gstr98a", "GstPortalUrl");
                string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ajx-" + Guid.NewGuid().ToString("N"));
                try
                {
                    domain.SetData("root", root);
                    domain.DoCallBack(Read8A);
                    Assert.Equal("PK\u0003\u0004-8A", File.ReadAllText(Path.Combine(root, "log", "C1", "2017", "GSTR98A.zip")));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
                Assert.Contains("rtn_prd=032018&rtn_typ=GSTR98A", portal.Seen.ToString());
            }
        }

        private static void Read8A()
        {
            GstOnlineActivity act = new GstOnlineActivity();
            act.RootPath = (string)AppDomain.CurrentDomain.GetData("root");
            act.GetGSTR9WOTP("C1", "2017", "9", "27BBBBB0000B1Z5", "GSTR98A");
        }

        // GSTR-4A of the fourth quarter (period 24) of 2017-18 is asked for as March 2018.
        [Fact]
        public void Gstr4A_ReadsTheQuarterAsItsLastMonth()
        {
            using (LocalWebApp portal = new LocalWebApp(r => "{\"status\":1,\"data\":{\"rc\":0,\"cpty\":[]}}"))
            {
                AppDomain domain = portal.DomainWithSettings("gstr4a", "GstPortalUrl");
                try
                {
                    domain.DoCallBack(Read4A);
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
                Assert.Contains("GET /returns/auth/api/gstr4a/ctin?rtn_prd=032018&section_name=B2B", portal.Seen.ToString());
            }
        }

        private static void Read4A()
        {
            new GstOnlineActivity().GETGSTR4A("C1", "24", "2017", "4A", "27BBBBB0000B1Z5");
        }
    }
}
