using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using GstHandler;
using GstHandler.Controller.EInvoice;
using GstHandler.Controller.EWay;
using Handler;
using Xunit;

namespace Tests
{
    // 004 GstHandler: the controllers' own rules that run without a database or the portals.
    // One class, so the tests that set the shared request state (HandlerCommon) run one by one.
    public class GstHandlerTests
    {
        // Job: e-way bill generation checks a bill before it is sent; a blank bill is refused
        // field by field and the supply-type rules are not judged.
        [Fact]
        public void EWayBill_BlankBillIsRefusedWithMandatoryFields()
        {
            var bill = new EWSchema.EwbDtls { itemList = new List<EWSchema.ItemList>() };
            List<string> errors = new EWCommon().EWay_Validator(bill);
            Assert.Contains("Supply Type is Mandetory.", errors);
            Assert.Contains("Document Number is Mandetory.", errors);
            Assert.DoesNotContain("subSupplyType is Invalid ...!!!", errors);
        }

        // A complete road bill; the supply type and parties are set by each case.
        private static EWSchema.EwbDtls RoadBill(string supplyType, string subSupplyType, string docType, string fromGstin, string toGstin)
        {
            return new EWSchema.EwbDtls
            {
                supplyType = supplyType, subSupplyType = subSupplyType, docType = docType,
                docNo = "INV101", docDate = "15/06/2019",
                fromGstin = fromGstin, fromAddr1 = "12 Main Road", fromPincode = 400001, actFromStateCode = 27, fromStateCode = 27,
                toGstin = toGstin, toAddr1 = "5 Dock Street", toPincode = 560001, actToStateCode = 29, toStateCode = 29,
                transactionType = 1, totInvValue = 1180, transMode = "1", transDistance = "100", vehicleNo = "MH12AB1234", vehicleType = "R",
                itemList = new List<EWSchema.ItemList> { new EWSchema.ItemList { hsnCode = 8471, qtyUnit = "NOS", quantity = 1, taxableAmount = 1000, igstRate = 18 } }
            };
        }

        // Job: e-way bills for exports go to an unregistered recipient ("URP"), and imports come
        // from an unregistered supplier ("URP"); such bills pass the checks.
        [Fact]
        public void EWayBill_ExportAndImportWithUnregisteredPartyPass()
        {
            Assert.Empty(new EWCommon().EWay_Validator(RoadBill("O", "3", "INV", "27AAAPA1234A1Z5", "URP")));
            Assert.Empty(new EWCommon().EWay_Validator(RoadBill("I", "2", "BOE", "URP", "29AABCB5678B1Z2")));
            Assert.Empty(new EWCommon().EWay_Validator(RoadBill("I", "9", "BOE", "URP", "29AABCB5678B1Z2")));
        }

        // Job: e-invoice with e-way bill: transport details by road need a valid vehicle number.
        [Fact]
        public void EInvoiceEway_RoadWithBadVehicleNumberIsRefused()
        {
            var eway = new EISchema.EwayDtls { Distance = 120, TransMode = "1", VehType = "R", VehNo = "12AB" };
            List<string> errors = new EICommon().Eway_Validator(eway, "B2B");
            Assert.Contains(errors, e => e.StartsWith("Invalid vehicle number."));
            Assert.DoesNotContain(errors, e => e.Contains("Vehicle type is Mandetory"));

            eway.VehNo = "MH12AB1234";
            eway.TransMode = "1";
            Assert.Empty(new EICommon().Eway_Validator(eway, "B2B"));
        }

        // Rule: mode "0" (Part-A only) needs the transporter id instead of vehicle details.
        [Fact]
        public void EInvoiceEway_PartAOnlyNeedsTransporterId()
        {
            var eway = new EISchema.EwayDtls { Distance = 10, TransMode = "0" };
            List<string> errors = new EICommon().Eway_Validator(eway, "B2B");
            Assert.Equal(new[] { "Transporter Id is Mandetory, for generate Part-A~Transport" }, errors);
        }

        // Job: GSTR returns are named by form and period: form 4 is CMP-08 from 2019-20 on, and
        // January to March belong to the next calendar year.
        [Fact]
        public void ReturnPeriod_FormNameAndReturnPeriodFollowTheFinancialYear()
        {
            HandlerCommon.Finyear = 2019;
            CtrlComman._formNo = "4";
            CtrlComman._period = 2;
            Assert.Equal("CMP08", CtrlComman._formName);
            Assert.Equal("022020", CtrlComman.FinPeriod);
            CtrlComman._period = 11;
            Assert.Equal("112019", CtrlComman.FinPeriod);

            HandlerCommon.Finyear = 2018;
            Assert.Equal("GSTR4", CtrlComman._formName);
        }

        // Job: registration details posted by the browser helper are saved field by field as
        // procedure parameters; the constitution of business goes as its code, and a record
        // without one is saved without it.
        [Fact]
        public void PermanentInfo_SavedWithOrWithoutConstitutionOfBusiness()
        {
            System.Func<string, System.Data.SqlClient.SqlCommand> save = pi =>
            {
                var o = Newtonsoft.Json.JsonConvert.DeserializeObject<GstHandler.Repository.RootPermanentInfo>("{\"dty\":\"Regular\",\"PI\":" + pi + "}");
                o.PI.RegOpt = o.dty;
                var cmd = new System.Data.SqlClient.SqlCommand("usp_gst_pinfo");
                HandlerCommon.ClassToSQlParemeter(o.PI, ref cmd);
                return cmd;
            };
            Assert.Equal("14", save("{\"TradeName\":\"Asha Traders\",\"GstStatus\":\"pvt\"}").Parameters["@GstStatus"].Value);
            var without = save("{\"TradeName\":\"Asha Traders\"}");
            Assert.Equal(System.DBNull.Value, without.Parameters["@GstStatus"].Value);
            Assert.Equal("Asha Traders", without.Parameters["@TradeName"].Value);
        }

        // Job: the same save of a record that names no registration type, with a bank account
        // that names no account type: the record saves as a regular taxpayer, the bank without
        // a type.
        [Fact]
        public void PermanentInfo_SavedWithoutRegistrationTypeOrBankAccountType()
        {
            var o = Newtonsoft.Json.JsonConvert.DeserializeObject<GstHandler.Repository.RootPermanentInfo>("{\"PI\":{\"TradeName\":\"Asha Traders\"},\"Bank\":[{\"bank\":\"Union Bank\",\"bankno\":\"1234\"}]}");
            o.PI.RegOpt = o.dty;
            var cmd = new System.Data.SqlClient.SqlCommand("usp_gst_pinfo");
            HandlerCommon.ClassToSQlParemeter(o.PI, ref cmd);
            Assert.Equal("Regular_Taxpayer", cmd.Parameters["@RegOpt"].Value);
            var bank = new System.Data.SqlClient.SqlCommand("UspBank");
            HandlerCommon.ClassToSQlParemeter(o.Bank[0], ref bank);
            Assert.Equal(System.DBNull.Value, bank.Parameters["@banktype"].Value);
            Assert.Equal("1234", bank.Parameters["@bankno"].Value);
        }

        // Job: reports are exported as RTF: title, heading row and a serial number per row.
        [Fact]
        public void Report_RtfExportHoldsTitleHeadingsAndNumberedRows()
        {
            var dt = new DataTable();
            dt.Columns.Add("ctin");
            dt.Columns.Add("Irn");
            dt.Rows.Add("27AAAPL1234C1ZV", "abc123");
            dt.Rows.Add("29AAAPL1234C1ZV", "def456");

            var rtf = new RTFWork { PageType = 1 };
            var page = new rtfPage { Name = "WorkBook", Title = new[] { "Change E-Invoice Report" } };
            var table = new rtfTable();
            table.Column.Add(new rtfTableCol(500, "S.no", "sr", "string", false, "C"));
            table.Column.Add(new rtfTableCol(1500, "GSTIN", "ctin", "string"));
            table.Column.Add(new rtfTableCol(2500, "Irn", "Irn", "string"));
            table.Table = dt;
            page.tblStrucher.Add(table);
            rtf.Sheet(page);

            string doc = Encoding.ASCII.GetString(System.Convert.FromBase64String(rtf.toBase64()));
            Assert.StartsWith("{\\rtf1", doc);
            Assert.Contains("\\landscape", doc);
            Assert.Contains("Change E-Invoice Report", doc);
            Assert.Contains("\\b GSTIN\\b0\\cell", doc);
            Assert.Contains("\\qc 2\\cell", doc);
            Assert.Contains("def456\\cell", doc);
            Assert.Equal(3, doc.Split(new[] { "\\row" }, System.StringSplitOptions.None).Length - 1);
        }

        // Job: reports are exported as Excel: title line, heading row, then the rows; a period
        // column shows the month and a decimal column a number.
        [Fact]
        public void Report_ExcelExportWritesTitleHeadingAndRows()
        {
            var dt = new DataTable();
            dt.Columns.Add("gstin");
            dt.Columns.Add("period");
            dt.Columns.Add("amt");
            dt.Rows.Add("27AAAPL1234C1ZV", "5", "1250.50");

            var xl = new ExcelWork();
            var sheet = new ExSheet { Name = "WorkBook", Title = new[] { "GSTR-2X Record List" }, Table = dt };
            sheet.Column.Add(new ExSheetColumn(20, "GSTIN", "gstin", "string"));
            sheet.Column.Add(new ExSheetColumn(10, "Period", "period", "mon"));
            sheet.Column.Add(new ExSheetColumn(20, "Amount", "amt", "decimal"));
            xl.Sheet(sheet);

            var ms = new System.IO.MemoryStream(System.Convert.FromBase64String(xl.toBase64()));
            var ws = NativeExcel.Factory.OpenWorkbook(ms).Worksheets[1];
            Assert.Equal("WorkBook", ws.Name);
            Assert.Equal("GSTR-2X Record List", ws.Cells["A1"].Value.ToString());
            Assert.Equal("Amount", ws.Cells["C3"].Value.ToString());
            Assert.Equal("May", ws.Cells["B4"].Value.ToString());
            Assert.Equal(1250.5, System.Convert.ToDouble(ws.Cells["C4"].Value));
        }

        // Job: the ICEGATE page hands the browser helper a script of portal steps, one search
        // per month, each posting its figures back to the service.
        [Fact]
        public void Icegate_ScriptHasOneSearchPerMonthPostingBack()
        {
            HandlerCommon.nvc = new System.Collections.Specialized.NameValueCollection { { "ActionType", "GetStruct" } };
            HandlerCommon.codeno = "A001";
            HandlerCommon.Finyear = 2019;
            HandlerCommon.Resp = new Responses();
            new GstHandler.Controller.OnLineForms.ICEGATE().Load();

            var script = Newtonsoft.Json.Linq.JObject.Parse(HandlerCommon.Resp.data);
            Assert.Equal("Services", (string)script["Menu1"]);
            var urls = script["bind"].Where(b => b["URL"] != null).Select(b => (string)b["URL"]).ToList();
            Assert.Equal(12, urls.Count);
            Assert.Contains("codeno=A001&Finyear=2019&Period=4", urls[3]);
        }
    }
}
