using System;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>The invoice, GSTR, GSTR-7 and forms-report ajax pages on the started site, each on
    /// a path that needs no database; the session is the demo client PreLoadPG.aspx sets.</summary>
    public class AjaxHandlerTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        readonly CookieContainer session = new CookieContainer();

        public AjaxHandlerTests(BrineVikSite site)
        {
            this.site = site;
            site.Get("/BrineVik/PreLoadPG.aspx", session).Dispose();
        }

        string Body(string path)
        {
            using (var r = site.Get(path, session))
            using (var s = new StreamReader(r.GetResponseStream()))
            {
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                return s.ReadToEnd();
            }
        }

        // "goreturnfiling" keeps the chosen form, period and year in the session and sends the
        // browser to the return filing form.
        [Fact]
        public void InvoiceHandler_GoReturnFiling_SendsToReturnFilingForm()
        {
            using (var r = site.Get("/BrineVik/GSTR1_ajax_handler.aspx?action=goreturnfiling&Form=1&Period=4&Year=2018&ExitForm=x", session))
            {
                Assert.Equal(HttpStatusCode.Found, r.StatusCode);
                Assert.EndsWith("/master/OfficeAssistance/ReturnFilingForm.aspx?ExitForm=x", r.Headers["Location"]);
            }
        }

        // A GSTIN not of the GSTIN pattern is answered invalid without asking anyone.
        [Fact]
        public void GstrHandler_ValidateGstin_MalformedIsInvalid()
        {
            Assert.Equal("ABC:INVALID", Body("/BrineVik/GSTR1_ajx_hndlr.aspx?action=ValidateGSTIN&GSTIN=ABC"));
        }

        // Without wn=mast the period asked for is given back as it is.
        [Fact]
        public void Gstr7Ajax_SetPeriodFromMaster_EchoesPeriod()
        {
            Assert.Equal("4", Body("/BrineVik/GSTR7_gstr7_ajax.aspx?action=setPeriodFromMaster&year=2018&period=4"));
        }

        // The blank-form preview of ITC-01 asked for as PDF comes back as a Base64 PDF (an empty
        // one: the site holds no ITC-01.rtf template).
        [Fact]
        public void AjaxReport_BlankFormAsPdf_GivesBase64Pdf()
        {
            string body = Body("/BrineVik/OnLineForms_AjaxReport.aspx?FId=8&Blankform=1&pdfflag=1");
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(Convert.FromBase64String(body)));
        }
    }
}
