using System;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

namespace Tests
{
    /// <summary>The invoice, GSTR, GSTR-7, online-forms and forms-report ajax pages on the started site, each on
    /// a path that needs no database; the session is the demo client PreLoadPG.aspx sets.</summary>
    public class AjaxHandlerTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        readonly CookieContainer session;

        public AjaxHandlerTests(BrineVikSite site)
        {
            this.site = site;
            session = site.DemoSession();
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

        // Clearing the generated CSV files of the online forms (request 17) clears those of the
        // session's client, whatever client code the request names.
        [Fact]
        public void OnlineForms_ClearCsvFiles_ClearsOnlyTheSessionClients()
        {
            string year = Path.Combine(site.SiteDir, "pdata", "BrineVik", "2018");
            string mine = Path.Combine(year, "10000379"), other = Path.Combine(year, "10000380");
            Directory.CreateDirectory(mine);
            Directory.CreateDirectory(other);
            File.WriteAllText(Path.Combine(mine, "OF_1.csv"), "1");
            File.WriteAllText(Path.Combine(other, "OF_1.csv"), "1");
            try
            {
                Body("/BrineVik/OnLineForms_AjaxPage.aspx?RequestID=17&FY=2018&codeno=10000380");
                Assert.False(File.Exists(Path.Combine(mine, "OF_1.csv")));
                Assert.True(File.Exists(Path.Combine(other, "OF_1.csv")));
            }
            finally { Directory.Delete(mine, true); Directory.Delete(other, true); }
        }

        // A DRC-03 import answers its status; without a database that is "failed" with the reason.
        [Fact]
        public void OnlineForms_ImportDrc03_AnswersStatus()
        {
            string body = Body("/BrineVik/OnLineForms_AjaxPage1.aspx?RequestID=9&arn=AD270418000001A&caseId=1&caseTypeCd=ADJVP"
                + "&entityNum=1&jsonsite=1&caseFolderId=1&legalNam=Demo&caseCreationDate=01-04-2018&dateOfFiling=02-04-2018"
                + "&finYear=2018-19&GstAssyear=2018&period=4&srno=1&itemJson=%7B%7D");
            Assert.StartsWith("{ \"status\":\"failed\"", body);
        }

        // The document request page marks the client's answers done and says "OK" only.
        [Fact]
        public void DocRequest_SetResponseDone_AnswersOk()
        {
            Assert.Equal("OK", Body("/BrineVik/Gst_DocRequestLogin.aspx?ReqType=SetResponseDone&currentResFile=1"));
        }

        // The mail page's action 36 answers the name of the work file it clears, and nothing
        // else runs after it (the mail settings save needs the database).
        [Fact]
        public void MailAjax_Action36_AnswersWorkFileName()
        {
            string body = Body("/BrineVik/AjaxSendmailgst.aspx?Action=36");
            File.Delete(Path.Combine(site.SiteDir, "BrineVik", body.Substring(0, body.IndexOf(".txt") + 4)));
            Assert.StartsWith("WGst_", body);
        }

        // The cash ledger report answers a failure (here: no database) as JSON the page can read.
        [Fact]
        public void LedgerReport_Failure_AnswersReadableJson()
        {
            var answer = Newtonsoft.Json.Linq.JObject.Parse(Body("/BrineVik/Ledger_ajax_handler.aspx?action=ledgerrep"));
            Assert.Equal("error", (string)answer["status"]);
            Assert.StartsWith("Snix_Connect", (string)answer["data"]);
        }

        // The ledger steps that read or mark the client's ledger (previous year, registration date,
        // period before registration, ledger import) answer their failure (here: no database) as
        // failed, not as done.
        [Fact]
        public void LedgerSteps_Failure_AnswerFailed()
        {
            foreach (string action in new[] { "getPY&year=2023&period=4", "getRegdate&year=2023", "checkPeriodBeforeRegDate&year=2023&period=4",
                "ImportCashGrdDtl&year=2023&period=4&ledgerType=Cash&lliabilityType=Tax&isimp=1" })
            {
                var answer = Newtonsoft.Json.Linq.JObject.Parse(Body("/BrineVik/Ledger_ajax_handler.aspx?action=" + action));
                Assert.Equal("failed", (string)answer["status"]);
                Assert.StartsWith("Snix_Connect", (string)answer["data"]);
            }
        }

        // A GSTR-1 JSON file whose data cannot be stored (no database here) is answered as not
        // imported.
        [Fact]
        public void Gstr1CompareJsonImport_NotStored_AnswersInvalid()
        {
            try
            {
                Assert.StartsWith("{ \"status\":\"invalid\", \"data\":\"Snix_Connect", BrineVikSite.Body(site.PostForm(
                    "/BrineVik/GSTR1_ajax_gstr1compare.aspx?jsonimport=1&codeno=10000380&year=2024&period=04&FORMNO=1", null, new[] { "file1", "b2b.json", "{\"b2b\":[]}" })));
            }
            finally
            {
                string dir = Path.Combine(site.SiteDir, "BrineVik", "JsonFiles", "10000380");
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
                File.Delete(Path.Combine(site.SiteDir, "BrineVik", "responserr.txt"));   // the page's own error log
            }
        }

        // The e-commerce cancellation summary prints to Excel when an amount of the summary row
        // is left empty in the client's log (that cell stays blank).
        [Fact]
        public void EcomCancelSummary_EmptyAmount_StillPrints()
        {
            string log = Path.Combine(site.SiteDir, "BrineVik", "Format", "log");
            string file = Path.Combine(log, "EcomCanSummary_10000379.xml");
            Directory.CreateDirectory(log);
            string row = "";
            foreach (string part in new[] { "", "_Can", "_Net" })
                row += "<InvValue" + part + ">100</InvValue" + part + "><InvTaxValue" + part + ">90</InvTaxValue" + part + ">"
                    + "<IGST_Amt" + part + ">10</IGST_Amt" + part + "><CGST_Amt" + part + ">0</CGST_Amt" + part + ">"
                    + "<SGST_Amt" + part + ">0</SGST_Amt" + part + "><Cess_Amt" + part + ">" + (part == "" ? "" : "0") + "</Cess_Amt" + part + ">";
            File.WriteAllText(file, "<NewDataSet><EcomCanSummary>" + row + "</EcomCanSummary></NewDataSet>");
            try
            {
                string body = Body("/BrineVik/XLimport_UpdateStateAjax.aspx?dispatch=printecomcansummary");
                Assert.StartsWith("PK", Encoding.ASCII.GetString(Convert.FromBase64String(body)));
            }
            finally { File.Delete(file); }
        }

        // The GSTR-1 JSON file of a signed-in client is kept under that client's code, whatever
        // code the query names.
        [Fact]
        public void Gstr1CompareJsonImport_SignedIn_KeepsTheFileUnderTheSessionClient()
        {
            string files = Path.Combine(site.SiteDir, "BrineVik", "JsonFiles");
            try
            {
                BrineVikSite.Body(site.PostForm("/BrineVik/GSTR1_ajax_gstr1compare.aspx?jsonimport=1&codeno=10000380&year=2024&period=04&FORMNO=1",
                    session, new[] { "file1", "b2b.json", "{\"b2b\":[]}" }));
                Assert.True(File.Exists(Path.Combine(files, "10000379", "b2b.json")));
                Assert.False(Directory.Exists(Path.Combine(files, "10000380")));
            }
            finally
            {
                foreach (string code in new[] { "10000379", "10000380" })
                    if (Directory.Exists(Path.Combine(files, code))) Directory.Delete(Path.Combine(files, code), true);
                File.Delete(Path.Combine(site.SiteDir, "BrineVik", "responserr.txt"));   // the page's own error log
            }
        }

        // Removing an attached online-form file without a signed-in client is refused, and the
        // file of the client the request names stays.
        [Fact]
        public void AllFormsGrid_DeleteFileWithoutSession_Refused()
        {
            string dir = Path.Combine(site.SiteDir, "pdata", "BrineVik", "2024", "10000380");
            string file = Path.Combine(dir, "OF_10000380_2024_11_1_4_1_0.json");
            Directory.CreateDirectory(dir);
            File.WriteAllText(file, "{}");
            try
            {
                Assert.Equal("{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}", BrineVikSite.Body(site.Get(
                    "/BrineVik/OnLineForms_AjaxAllFormsGrid.aspx?RequestID=10&CodeNo=10000380&FormId=11&SrNo=1&PId=4&PTyp=1&ParentId=0&FY=2024")));
                Assert.True(File.Exists(file));
            }
            finally
            {
                Directory.Delete(dir, true);
                File.Delete(Path.Combine(site.SiteDir, "BrineVik", "logg.txt"));   // the page's own log
            }
        }
    }
}
