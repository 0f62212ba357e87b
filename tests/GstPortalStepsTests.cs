using System;
using System.Data;
using System.IO;
using GstHandler;
using Xunit;

namespace Tests
{
    public class GstPortalStepsTests
    {
        // GSTBackGround's portal steps (GstOnlineActivity.GSTTraversing, its parsed form and
        // OtherForms) against a stand-in portal at the settings GstPortalUrl, GstServicesUrl and
        // GstRegUrl; a step whose address is given nowhere answers the portal's error form.
        [Fact]
        public void BackGroundSteps_ReadThePortalAnswersAtTheirSettings()
        {
            using (LocalWebApp portal = new LocalWebApp(r =>
            {
                switch (r.Url.AbsolutePath)
                {
                    case "/master/st/27/district":
                        return "{\"data\":[{\"c\":\"27\",\"n\":[{\"c\":\"PN\",\"n\":\"Pune\"}]}]}";
                    case "/returns/auth/api/dropdown":
                        return "{\"status\":1,\"data\":{\"Years\":[{\"year\":\"2019-20\",\"months\":[{\"value\":\"072019\"}]}]}}";
                    case "/returns/auth/api/rolestatus":
                        return "{\"status\":1,\"data\":{\"user\":[{\"returns\":[{\"return_ty\":\"GSTR1\",\"status\":\"NF\"}]}]}}";
                    case "/returns/auth/api/offline/upload/summary":
                        return "{\"status\":1,\"data\":{\"upload\":[{\"num\":1,\"ref_id\":\"R1\",\"status\":\"P\"},{\"num\":2,\"ref_id\":\"R2\",\"status\":\"P\"}]}}";
                    case "/services/litserv/auth/api/case/search":
                        return "[{\"caseTypeCd\":\"ADJVP\",\"appItem\":{\"itemJson\":\"{\\\"vp\\\":{\\\"pysum\\\":{\\\"igst\\\":100}}}\"}}]";
                }
                return "<html></html>";
            }))
            {
                AppDomain domain = portal.DomainWithSettings("steps", "GstPortalUrl", "GstServicesUrl", "GstRegUrl");
                try
                {
                    domain.DoCallBack(Walk);
                    Assert.Equal("Pune", domain.GetData("district"));
                    Assert.Contains("\"ref_id\": \"R2\"", (string)domain.GetData("status"));
                    Assert.Contains("\"igst\": 100", (string)domain.GetData("drc03"));
                    Assert.Equal("No portal address is known for Get_Pre_Year", domain.GetData("preference"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
                string seen = portal.Seen.ToString();
                Assert.Contains("GET /returns/auth/api/rolestatus?rtn_prd=072019", seen);
                Assert.Contains("GET /returns/auth/api/offline/upload/summary?rtn_prd=072019&rtn_typ=GSTR1", seen);
                Assert.Contains("POST /services/litserv/auth/api/case/search", seen);
                Assert.DoesNotContain("Pre", seen);
            }
        }

        private static void Walk()
        {
            AppDomain.CurrentDomain.SetData("district", (string)GSTBackGround.GetDistrict("27")[0]["n"]);
            AppDomain.CurrentDomain.SetData("status", new GSTBackGround("C1", "27AAAPA1234A1Z5", "1", 2019, 7).GetStatus("R2", "SAVE"));
            DataSet ds = new DataSet();
            DataTable mandatory = ds.Tables.Add("Mandetory");
            mandatory.Columns.Add("ElementName");
            mandatory.Columns.Add("ElementData");
            mandatory.Rows.Add("up_type", "ADJVP");
            mandatory.Rows.Add("fdt", "01/04/2019");
            mandatory.Rows.Add("tdt", "31/03/2020");
            AppDomain.CurrentDomain.SetData("drc03", new GSTBackGround("C1", "27AAAPA1234A1Z5", "other", 2019, 0).onlineform("19", ds));
            try
            {
                Handler.HandlerCommon.Finyear = 2019;
                new GSTBackGround("C1", "27AAAPA1234A1Z5", "1", 2019, 7).GETOptQtrRet();
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("preference", ex.Message);
            }
        }
    }
}
