using System.Data;
using GSTRJson.GSTR6JsonGen;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class GSTRJsonTests
    {
        // GSTR-6 save file from the rows the GSTR-6 page loads: B2B headers with their items by
        // relation, and the ISD distribution rows split into eligible and ineligible lists.
        [Fact]
        public void Gstr6_SaveJson_IsBuiltFromTheRows()
        {
            var dsg6 = new DataSet();
            DataTable b2b = dsg6.Tables.Add("TblB2B");
            foreach (string c in new[] { "id", "ctin", "flag", "chksum", "inum", "idt", "val", "pos" }) b2b.Columns.Add(c);
            DataTable b2bItm = dsg6.Tables.Add("TblB2BItm");
            foreach (string c in new[] { "id", "txval", "rate", "iamt", "camt", "samt", "cessamt" }) b2bItm.Columns.Add(c);
            dsg6.Relations.Add("RelB2B", b2b.Columns["id"], b2bItm.Columns["id"]);
            DataTable b2ba = dsg6.Tables.Add("TblB2BA");
            b2ba.Columns.Add("id");
            DataTable b2baItm = dsg6.Tables.Add("TblB2BAItm");
            b2baItm.Columns.Add("id");
            dsg6.Relations.Add("RelB2BA", b2ba.Columns["id"], b2baItm.Columns["id"]);
            DataTable cdn = dsg6.Tables.Add("Tblcdn");
            cdn.Columns.Add("id");
            DataTable cdnItm = dsg6.Tables.Add("TblcdnItm");
            cdnItm.Columns.Add("id");
            dsg6.Relations.Add("RelCDN", cdn.Columns["id"], cdnItm.Columns["id"]);

            b2b.Rows.Add("1", "27AAAAA0000A1Z5", "", "", "INV-1", "05/07/2017", "1180", "27");
            b2bItm.Rows.Add("1", "1000", "18", "0", "90", "90", "0");
            b2bItm.Rows.Add("1", "500", "5", "0", "12.5", "12.5", "0");

            var dsIsd = new DataSet();
            DataTable isd = dsIsd.Tables.Add("tblisd");
            foreach (string c in new[] { "itctype", "typ", "statecode", "gstin", "chksum", "doctype", "invno", "invdt", "ntno", "ntdt",
                                         "IGST_igst", "IGST_sgst", "IGST_cgst", "CGST_igst", "CGST_cgst", "SGST_igst", "SGST_sgst", "CESS_cess" })
                isd.Columns.Add(c);
            isd.Rows.Add("elg", "r", "27", "27BBBBB0000B1Z5", "", "isd", "ISD-1", "2017-07-10", "", "", "100", "0", "0", "0", "50", "0", "50", "0");
            isd.Rows.Add("inelg", "ur", "29", "", "", "isdcn", "ISD-2", "10/07/2017", "CN-1", "12/07/2017", "10", "0", "0", "0", "0", "0", "0", "0");

            JObject json = JObject.FromObject(new GSTR6Generate().SaveGstr6Json(dsg6, dsIsd));

            JToken inv = json["b2b"][0]["inv"][0];
            Assert.Equal("27AAAAA0000A1Z5", (string)json["b2b"][0]["ctin"]);
            Assert.Equal("05-07-2017", (string)inv["idt"]);
            Assert.Equal(2, (int)inv["itms"][1]["num"]);
            Assert.Equal(12.5m, (decimal)inv["itms"][1]["itm_det"]["camt"]);
            Assert.Empty(json["b2ba"]);
            Assert.Equal("ISD", (string)json["isd"]["elglst"][0]["doclst"][0]["isd_docty"]);
            Assert.Equal("10-07-2017", (string)json["isd"]["elglst"][0]["doclst"][0]["docdt"]);
            Assert.Equal("ISDCNUR", (string)json["isd"]["inelglst"][0]["doclst"][0]["isd_docty"]);
            Assert.Equal("12-07-2017", (string)json["isd"]["inelglst"][0]["doclst"][0]["crddt"]);
        }
    }
}
