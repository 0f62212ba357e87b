using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using GSTRJson;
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

        // GSTR-3B return object from the summary rows of the 3B page: 3.1 by id, 3.2 by state
        // name (turned into its numeric code, 99 written as 97), 4 by mst_id, 5 and 5.1.
        [Fact]
        public void Gstr3B_IsBuiltFromTheSummaryRows()
        {
            var ds = new DataSet();
            DataTable states = ds.Tables.Add("statelist");
            states.Columns.Add("StateName"); states.Columns.Add("StateCodeNum");
            states.Rows.Add("Maharashtra", "27");
            states.Rows.Add("Other Territory", "99");
            DataTable p31 = ds.Tables.Add("point_3_1");
            foreach (string c in new[] { "id", "tot_txval", "igst", "cgst", "sgst", "cess" }) p31.Columns.Add(c);
            p31.Rows.Add("1", "1000", "0", "90", "90", "");
            DataTable p32 = ds.Tables.Add("point_3_2");
            foreach (string c in new[] { "t3_2id", "pos", "tot_txval", "igst" }) p32.Columns.Add(c);
            p32.Rows.Add("1", "Maharashtra", "500", "90");
            p32.Rows.Add("1", "Other Territory", "100", "18");
            p32.Rows.Add("1", "Atlantis", "100", "18");
            foreach (string t in new[] { "point_4", "point_5", "point_5_1" })
            {
                DataTable dt = ds.Tables.Add(t);
                foreach (string c in new[] { "mst_id", "id", "igst", "cgst", "sgst", "cess", "inter_s_sup", "intra_s_sup" }) dt.Columns.Add(c);
            }
            ds.Tables["point_4"].Rows.Add("3B4_C", "1", "5", "6", "7", "8", "", "");

            GSTR3B r = GSTR3BGenerator.Generate(ds);

            Assert.Equal(1000m, r.sup_details.osup_det.txval);
            Assert.Equal(0m, r.sup_details.osup_det.csamt);
            Assert.Equal(new[] { "27", "97" }, r.inter_sup.unreg_details.ConvertAll(u => u.pos).ToArray());
            Assert.Equal(6m, r.itc_elg.itc_net.camt);
        }

        // GSTR-1 portal JSON (b2b section) read into the invoice and item tables the importer
        // bulk-copies: totals per invoice, date as dd-MMM-yyyy, rate split when there is no IGST.
        [Fact]
        public void Gstr1_B2bJson_IsReadIntoInvoiceAndItemTables()
        {
            string b2b = "{\"b2b\":[{\"ctin\":\"27AAAAA0000A1Z5\",\"cfs\":\"Y\",\"inv\":[{\"chksum\":\"x\",\"inum\":\"INV-1\","
                + "\"idt\":\"2017-07-05\",\"val\":1180,\"pos\":\"27\",\"rchrg\":\"N\",\"inv_typ\":\"R\",\"itms\":["
                + "{\"num\":1,\"itm_det\":{\"txval\":1000,\"rt\":18,\"camt\":90,\"samt\":90}},"
                + "{\"num\":2,\"itm_det\":{\"txval\":100,\"rt\":5,\"camt\":2.5,\"samt\":2.5}}]}]}]}";
            var reader = new ReadGSTR1(b2b, "", "", "", "", "", "", "", "", "", "", "", "", "", "", "C001", 7, "1",
                "", "", "", "", "", "", "", "", "", "");

            DataSet ds = reader.GetChkSumDs();

            DataRow inv = ds.Tables["tblinvoice"].Rows[0];
            Assert.Equal("05-Jul-2017", inv["idt"].ToString());
            Assert.Equal("27", inv["state_cd"].ToString());
            Assert.Equal(1100.0, System.Convert.ToDouble(inv["txval"]));
            Assert.Equal(92.5, System.Convert.ToDouble(inv["camt"]));
            Assert.Equal(2, ds.Tables["tblitem"].Rows.Count);
            Assert.Equal("9", ds.Tables["tblitem"].Rows[0]["crt"].ToString());
        }

        // GSTR-9A JSON as GenerateGSTR9A writes it is read back into the rows it is written from
        // (table5.gt to 5/1's turnover, the tx_trnovr rates to 6/1 as A and B, exmp to 6/2, table7
        // to 7/1-3), form 9A, before the bulk insert (which has no database here).
        [Fact]
        public void Gstr9A_Json_IsReadIntoTheRowsItIsWrittenFrom()
        {
            string json = "{\"gstin\":\"27AAAAA0000A1Z5\",\"fp\":\"032025\",\"table5\":{\"gt\":921705.18},\"table6\":{\"tx_trnovr\":["
                + "{\"rt\":1.0,\"trnovr\":3954.0,\"camt\":19.77,\"samt\":19.77},{\"rt\":5.0,\"trnovr\":1000.0,\"camt\":25.0,\"samt\":25.0}],"
                + "\"exmp\":{\"trnovr\":50.0,\"camt\":0.0,\"samt\":0.0}},\"table7\":{\"b2b\":{\"txval\":10.0,\"iamt\":1.8,\"camt\":0.0,\"samt\":0.0,\"csamt\":0.0},"
                + "\"b2bur\":{\"txval\":20.0,\"iamt\":0.0,\"camt\":1.8,\"samt\":1.8,\"csamt\":0.0},\"imps\":{\"txval\":2.0,\"iamt\":15.0,\"csamt\":0.0}}}";
            var rows = new DataTable("tbl_gst_AnnualGSTR9_json");
            rows.Columns.Add("mst_id", typeof(int));
            rows.Columns.Add("RowSrNo", typeof(int));
            foreach (string c in new[] { "codeno", "rInfo", "pdesc", "FormType", "cSource" })
                rows.Columns.Add(c);
            foreach (string c in new[] { "txval", "camt", "samt", "iamt", "csamt", "TaxPayble", "PayCash", "Interest", "Penalty", "LateFees", "trnovr" })
                rows.Columns.Add(c, typeof(double));
            MethodInfo read = typeof(GSTR9).GetMethod("ReadJson9A", BindingFlags.Instance | BindingFlags.NonPublic);

            var ex = Assert.Throws<TargetInvocationException>(() => read.Invoke(new GSTR9(1, 2024, "C1"), new object[] { json, rows, new DataTable() }));

            Assert.IsType<SqlException>(ex.InnerException);
            Assert.Equal(7, rows.Rows.Count);
            Assert.Equal(921705.18, rows.Select("mst_id=5 and RowSrNo=1")[0]["trnovr"]);
            DataRow[] rates = rows.Select("mst_id=6 and RowSrNo=1");
            Assert.Equal(new object[] { "A", "B" }, new[] { rates[0]["rInfo"], rates[1]["rInfo"] });
            Assert.Equal(new object[] { 3954.0, 19.77, 1000.0, 25.0 }, new[] { rates[0]["trnovr"], rates[0]["camt"], rates[1]["trnovr"], rates[1]["samt"] });
            Assert.Equal(50.0, rows.Select("mst_id=6 and RowSrNo=2")[0]["trnovr"]);
            Assert.Equal(1.8, rows.Select("mst_id=7 and RowSrNo=2")[0]["samt"]);
            Assert.Equal(15.0, rows.Select("mst_id=7 and RowSrNo=3")[0]["iamt"]);
            Assert.Empty(rows.Select("FormType<>'9A'"));
        }
    }
}
