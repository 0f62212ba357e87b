using System.Data;
using System.Linq;
using GSTREFiling;
using GSTRJson_Save9C;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Reading an uploaded GSTR-9C JSON into the 9C tables (Conv9CSummJsonToTable). GetSaveJson9C
    /// reads every part from the database, so no round trip runs here; without the database the
    /// master rows of parts II to V are absent and only part I and the certificate come from the
    /// JSON.
    /// </summary>
    public class GSTREFilingGstr9CTests
    {
        private const string Json2019 = @"{""gstr9cdata"":{""audited_data"":{""gstin"":""27AAAPL1234C1ZV"",""fp"":""032020"",""act_name"":""Companies Act"",""isauditor"":""n""},
 ""certificate"":{""cert_data"":{""pronoun"":""I"",""bal_sheet_date"":""31/03/2020"",""beg_date"":""01/04/2019"",""end_date"":""31/03/2020"",
  ""cash_from_date"":""DD/MM/YYYY"",""cash_to_date"":""31/03/2020"",""taxpayer_name"":""Lal Traders"",""place"":""Pune"",""signatory"":""R Shah"",""mem_no"":""12345"",""date"":""10/12/2020"",
  ""audit_addr"":{""bno"":""12"",""road"":""MG Road"",""city"":""Pune"",""district"":""Pune"",""pin_code"":411001},
  ""addr"":{""bno"":""4"",""road"":""FC Road"",""city"":""Pune"",""district"":""Pune"",""pin_code"":411004},
  ""cert_textpartb2"":{""audit_typ"":""Companies"",""audit_date"":""01/09/2020"",""member_no"":""54321"",
   ""qualifications"":[{""qual_type"":""O"",""value"":""Stock not verified""}],
   ""conducted_by"":{""name"":""K Mehta"",""addr"":{""bno"":""7"",""road"":""JM Road"",""city"":""Pune"",""district"":""Pune"",""pin_code"":411005}}}}}},
 ""dcupdtls"":{}}";

        // Before 2020 the file carries the certificate: part I keeps the act name and the audit
        // answer (Part B (ii) for "n"), and the certificate gives the main row, the auditor, the
        // address, the other auditor and each qualification.
        [Fact]
        public void Conv9CSummJsonToTable_ReadsPartOneAndTheCertificate()
        {
            Save9CJson json = JsonConvert.DeserializeObject<Save9CJson>(Json2019);
            DataSet ds = new GSTR9CComman().Conv9CSummJsonToTable("C001", 2019, json, "J");

            DataTable audit = ds.Tables["auditdata"];
            DataRow p1 = audit.Select("part=1").Single();
            Assert.Equal("4", p1["mst_id"]);
            Assert.Equal("Companies Act", p1["act_name"]);
            Assert.Equal("N", p1["liable_to_audit"]);
            Assert.Equal("C001", p1["codeno"]);
            Assert.Equal("J", p1["source"]);

            DataTable cert = ds.Tables["certificatedata"];
            Assert.Equal(new[] { "", "auditor", "address", "conductedby", "qualification" },
                cert.Rows.Cast<DataRow>().Select(r => (string)r["add_type"]).ToArray());
            DataRow main = cert.Rows[0];
            Assert.Equal(2, main["part_b"]);
            Assert.Equal("", main["cash_from_date"]);
            Assert.Equal("K Mehta", main["name"]);
            Assert.Equal("54321", main["bea_mem_no"]);
            Assert.Equal("R Shah", cert.Rows[1]["signatory"]);
            Assert.Equal("411005", cert.Rows[3]["pin_code"]);
            Assert.Equal("Stock not verified", cert.Rows[4]["value"]);
        }

        // From 2020 the return has no certificate: the table is there for the save, empty.
        [Fact]
        public void Conv9CSummJsonToTable_HasNoCertificateFrom2020()
        {
            Save9CJson json = JsonConvert.DeserializeObject<Save9CJson>(Json2019.Replace("032020", "032021"));
            DataSet ds = new GSTR9CComman().Conv9CSummJsonToTable("C001", 2020, json, "G");

            Assert.Equal(0, ds.Tables["certificatedata"].Rows.Count);
            Assert.Equal("G", ds.Tables["auditdata"].Rows[0]["source"]);
        }
    }
}
