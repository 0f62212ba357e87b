using System;
using System.IO;
using System.Net;
using Xunit;
using static Tests.BrineVikSite;

namespace Tests
{
    public class TemplateFilesTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public TemplateFilesTests(BrineVikSite site) { this.site = site; }

        // The blank-form print answers the form's RTF from Format/ (no database, no session), and
        // with pdfflag=1 the same form as a PDF in base 64.
        [Fact]
        public void BlankForm_AnswersFormRtfAndPdf()
        {
            string rtf = Body(site.Get("/BrineVik/OnLineForms_AjaxReport.aspx?FId=1&Blankform=1"));
            Assert.StartsWith("{\\rtf1", rtf);
            Assert.Contains("FORM GST CMP-01", rtf);
            Assert.Contains("Intimation to pay tax under section 10 (composition levy)", rtf);

            string pdf = System.Text.Encoding.GetEncoding(1252).GetString(Convert.FromBase64String(
                Body(site.Get("/BrineVik/OnLineForms_AjaxReport.aspx?FId=1&Blankform=1&pdfflag=1"))));
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("(FORM GST CMP-01)", pdf);
        }

        // Getting the GSTR-3 summary reads GSTR3_dummy_json.txt into GSTRJson.GSTR3Summary and
        // builds the inserts of every section; without a database it answers the failure of the
        // database step that stores them.
        [Fact]
        public void Gstr3Summary_ReadsSummaryFileUpToTheDatabase()
        {
            var cookies = site.DemoSession();
            using (var r = site.Get("/BrineVik/GSTR3_GSTR3Ajax.aspx?dispatch=getGSTR3&period=4&year=2024", cookies))
            {
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                Assert.StartsWith("{ \"status\":\"failed\", \"data\":\"Snix_Connect", Body(r));
            }
        }
    }
}
