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

        // GSTR-1 advances received ("at") on a continue-on-error pass that excludes one place of
        // supply: the exclusion filter is built on the unfiltered view, and a place of supply with
        // two advances gives one object holding both items.
        [Fact]
        public void Gstr1_At_ExcludesFaultyPos_AndWritesOneObjectPerPos()
        {
            var ds = new DataSet();
            for (int i = 0; i < 26; i++) ds.Tables.Add("T" + i);
            foreach (string c in new[] { "pos", "txval", "Rate", "csamt", "camt", "samt", "iamt" }) ds.Tables[5].Columns.Add(c);
            ds.Tables[25].Columns.Add("pos");
            ds.Tables[5].Rows.Add("29", "1000", "18", "0", "0", "0", "180");
            ds.Tables[5].Rows.Add("29", "500", "5", "0", "0", "0", "25");
            ds.Tables[5].Rows.Add("33", "200", "18", "0", "0", "0", "36");
            var g = new GSTR1(ds, "C1") { bContinueOnError = true, ExclueInvoiceList = new string[9] };
            g.ExclueInvoiceList[3] = ",'33'";
            typeof(GSTR).GetField("SupStateCode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(g, "27");
            var sb = new System.Text.StringBuilder();
            using (var w = new Newtonsoft.Json.JsonTextWriter(new System.IO.StringWriter(sb)))
            {
                w.WriteStartObject();
                typeof(GSTR1).GetMethod("Createat", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(g, new object[] { w });
                w.WriteEndObject();
            }

            JArray at = (JArray)JObject.Parse(sb.ToString())["at"];
            Assert.Single(at);
            Assert.Equal("29", (string)at[0]["pos"]);
            Assert.Equal(new[] { 1000m, 500m }, new[] { (decimal)at[0]["itms"][0]["ad_amt"], (decimal)at[0]["itms"][1]["ad_amt"] });
        }

        // GSTR-9 table 8A: an amended credit note (cdna) is stored negated like a cdn credit note,
        // before the bulk insert (which has no database here).
        [Fact]
        public void Gstr9_8A_AmendedCreditNoteIsNegated()
        {
            string json = "{\"cdna\":[{\"stin\":\"27AAAAA0000A1Z5\",\"rtnPrd\":\"062024\",\"filingdt\":\"10-07-2024\",\"documents\":["
                + "{\"ntty\":\"C\",\"nt_num\":\"CN-2\",\"nt_dt\":\"01-06-2024\",\"ont_num\":\"CN-1\",\"ont_dt\":\"01-05-2024\",\"ontty\":\"C\","
                + "\"val\":1180,\"txval\":1000,\"iamt\":180,\"camt\":0,\"samt\":0,\"csamt\":0}]}]}";
            var items = new DataTable("tbl_gst_AnnualGSTR9Details_json");
            foreach (string c in new[] { "codeno", "mst_id", "RowSrNo", "ctin", "cntprtyFilingDt", "period", "entryYear", "ont_num", "ont_dt", "ontty", "ntty", "nt_num", "nt_dt",
                                         "inum", "idt", "iseligible", "reason", "invtype", "FormType", "cSource" })
                items.Columns.Add(c);
            foreach (string c in new[] { "val", "txval", "iamt", "camt", "samt", "csamt" })
                items.Columns.Add(c, typeof(double));
            MethodInfo read = typeof(GSTR9).GetMethod("ReadJsonGSTR9_8A", BindingFlags.Instance | BindingFlags.NonPublic);

            var ex = Assert.Throws<TargetInvocationException>(() => read.Invoke(new GSTR9(1, 2024, "C1"), new object[] { json, new DataTable(), items }));

            Assert.IsType<SqlException>(ex.InnerException);
            DataRow note = Assert.Single(items.Select("invtype='cdna'"));
            Assert.Equal(new object[] { -1180.0, -1000.0, -180.0 }, new[] { note["val"], note["txval"], note["iamt"] });
        }

        // GSTR-2X (annexure 2) stored portal JSON read into the invoice rows: b2b dates written
        // day-month-year, and a DE document whose value and amounts carry paise.
        [Fact]
        public void Anx2_B2bAndDe_AreReadWithDayFirstDatesAndPaise()
        {
            var anx2 = new GSTRAnnx2(16, 2019, "C1", 6, "anx2");
            typeof(GSTRAnnx2).GetMethod("CreateTableJson", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(anx2, null);

            anx2.AnxB2b("{\"b2b\":[{\"ctin\":\"33GSPTN0661G1ZC\",\"docs\":[{\"doctyp\":\"I\",\"pos\":\"33\",\"uplddt\":\"26-07-2019\","
                + "\"doc\":{\"num\":\"B2B-01\",\"dt\":\"25-06-2019\",\"val\":52500},\"items\":[{\"txval\":50000,\"rate\":5,\"sgst\":1250,\"cgst\":1250}]}]}]}");
            anx2.AnxDE("{\"de\":[{\"ctin\":\"33GSPTN0661G1ZC\",\"docs\":[{\"doctyp\":\"I\",\"pos\":\"33\",\"uplddt\":\"26-07-2019\","
                + "\"doc\":{\"num\":\"DE-01\",\"dt\":\"25-06-2019\",\"val\":1050.5},\"items\":[{\"txval\":1000.48,\"rate\":5,\"igst\":50.02}]}]}]}");

            var inv = (DataTable)typeof(GSTRAnnx2).GetField("TblInvoice", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(anx2);
            Assert.Equal(2, inv.Rows.Count);
            Assert.Equal(new System.DateTime(2019, 6, 25), inv.Rows[0]["idt"]);
            Assert.Equal(new System.DateTime(2019, 7, 26), inv.Rows[1]["uplddt"]);
            Assert.Equal(new object[] { 1050.5m, 1000.48m, 50.02m }, new[] { inv.Rows[1]["val"], inv.Rows[1]["txval"], inv.Rows[1]["iamt"] });
        }

        // GSTR-1 error report from the portal: an unregistered note entry whose value has paise
        // and whose item carries a fractional rate loads.
        [Fact]
        public void ErrorReport_CdnurWithPaiseAndFractionalRate_Loads()
        {
            string json = "{\"status_cd\":\"PE\",\"error_report\":{\"cdnur\":[{\"error_cd\":\"RET191106\",\"nt_num\":\"CN-1\",\"val\":1012.5,"
                + "\"itms\":[{\"num\":1,\"itm_det\":{\"rt\":0.25,\"txval\":1010,\"iamt\":2.5}}]}]}}";

            CdnurEr note = Newtonsoft.Json.JsonConvert.DeserializeObject<JsonError>(json).error_report.cdnur[0];

            Assert.Equal(new[] { 1012.5, 0.25 }, new[] { note.val, note.itms[0].itm_det.rt });
        }

        // Ledger readers given an empty download (no JSON) save nothing and return no error.
        [Fact]
        public void LedgerRead_EmptyJson_SavesNothing()
        {
            var ld = new Ledger_Read.Ledger_Read("");

            Assert.Equal("", ld.readledger_utilitycash(2023, "C1", "Utilizecashitc"));
            Assert.Equal("", ld.readledger_ITC(2023, "C1", "Credit", 4, "0"));
            Assert.Equal("", ld.readledger_Taxliability(2023, "C1", "Liability"));
            Assert.Equal("", new Ledger_Cash("").readledger(2023, "C1", "Cash", 4, "0"));
            Assert.Equal("", new Ledger_Cash_WOTP("").readledger(2023, "C1", "Cash", 4, "0"));
            Assert.Equal("", new Ledger_Credit_WOTP("").readledger(2023, "C1", "Credit", 4, "0"));
            Assert.Equal("", new Ledger_Taxliability_WOTP("").readledger(2023, "C1", "Liability", 4, "0"));
        }

        // GSTR-3 tax paid by credit: the IGST paid from SGST credit (i_pds) is kept.
        [Fact]
        public void Gstr3_CreditPaid_IgstPaidFromSgstIsRead()
        {
            CreditPaid paid = Newtonsoft.Json.JsonConvert.DeserializeObject<CreditPaid>("{\"debitno\":\"D1\",\"i_pdi\":100,\"i_pds\":250.5}");

            Assert.Equal(250.5m, paid.i_ds);
        }

        // GSTR-1 advances received: a second advance for the same place of supply at a new rate
        // adds its item under the reused header's invid, so both items join the one header.
        [Fact]
        public void Gstr1_At_SamePosNewRate_ItemJoinsTheMergedHeader()
        {
            string at = "{\"at\":[{\"pos\":\"29\",\"sply_ty\":\"INTER\",\"itms\":[{\"rt\":18,\"ad_amt\":1000,\"iamt\":180}]},"
                + "{\"pos\":\"29\",\"sply_ty\":\"INTER\",\"itms\":[{\"rt\":5,\"ad_amt\":500,\"iamt\":25}]}]}";
            var reader = new ReadGSTR1("", "", "", "", "", "", "", "", "", "", "", at, "", "", "", "C001", 7, "1",
                "", "", "", "", "", "", "", "", "", "");

            DataSet ds = reader.GetChkSumDs();

            Assert.Single(ds.Tables["tblat"].Rows);
            string invid = ds.Tables["tblat"].Rows[0]["invid"].ToString();
            Assert.Equal(new[] { invid, invid }, new[] { ds.Tables["tblitem"].Rows[0]["invid"].ToString(), ds.Tables["tblitem"].Rows[1]["invid"].ToString() });
        }

        // GSTR-2 sections read for the checksum: the HSN summary once, imports of goods given only
        // as the typed imp_g array, and a credit note whose second item has no itc block.
        [Fact]
        public void Gstr2_ChkSumDs_ReadsHsnOnce_ImpgWithoutImpgArray_AndNoteItemWithoutItc()
        {
            string cdn = "{\"cdn\":[{\"ctin\":\"27AAAAA0000A1Z5\",\"nt\":[{\"ntty\":\"C\",\"nt_num\":\"CN1\",\"inum\":\"I1\",\"val\":123,\"itms\":["
                + "{\"num\":1,\"itm_det\":{\"rt\":18,\"txval\":100,\"iamt\":18},\"itc\":{\"elg\":\"cp\",\"tx_i\":18}},"
                + "{\"num\":2,\"itm_det\":{\"rt\":5,\"txval\":100,\"iamt\":5}}]}]}]}";
            string impg = "{\"imp_g\":[{\"boe_num\":\"B1\",\"boe_val\":1180,\"port_code\":\"INMAA1\",\"itms\":[{\"num\":1,\"rt\":18,\"txval\":1000,\"iamt\":180,\"elg\":\"ip\",\"tx_i\":180}]}]}";
            string hsn = "{\"hsnsum\":{\"det\":[{\"num\":1,\"hsn_sc\":\"1001\",\"val\":1180,\"txval\":1000,\"iamt\":180}]}}";
            var reader = new ReadGSTR1("", "", "", "", "", "", cdn, "", "", "", "", "", "", "", "", "C001", 7, "2",
                "", impg, "", "", "", "", "", hsn, "", "");

            DataSet ds = reader.GetChkSumDs();

            Assert.Single(ds.Tables["tblhsnsumry"].Rows);
            Assert.Equal("B1", ds.Tables["tblinvoice"].Rows[0]["sbnum"].ToString());
            Assert.Single(ds.Tables["tblcdn"].Rows);
            DataRow[] items = ds.Tables["tblitem"].Select("inv_type='cdn'");
            Assert.Equal(new[] { "Capital", "Input" }, new[] { items[0]["elg"].ToString(), items[1]["elg"].ToString() });
            Assert.Equal("5", items[1]["tx_i"].ToString());
        }

        // GSTR-1 CDNR in the invoice-based layout (notes under each invoice): an invoice with an
        // empty note list gives no row, and every note of the next invoice gives its own row.
        [Fact]
        public void Gstr1_CdnrNotesUnderInvoices_EachNoteIsRead()
        {
            string cdnr = "{\"cdnr\":[{\"inv\":[{\"ctin\":\"27AAAAA0000A1Z5\",\"nt\":[]},{\"ctin\":\"27AAAAA0000A1Z5\",\"nt\":["
                + "{\"ntty\":\"C\",\"nt_num\":\"CN1\",\"inum\":\"I1\",\"val\":118,\"itms\":[{\"num\":1,\"itm_det\":{\"rt\":18,\"txval\":100,\"iamt\":18}}]},"
                + "{\"ntty\":\"C\",\"nt_num\":\"CN2\",\"inum\":\"I1\",\"val\":59,\"itms\":[{\"num\":1,\"itm_det\":{\"rt\":18,\"txval\":50,\"iamt\":9}}]}]}]}]}";
            var reader = new ReadGSTR1("", "", "", "", "", "", cdnr, "", "", "", "", "", "", "", "", "C001", 7, "1",
                "", "", "", "", "", "", "", "", "", "");

            DataSet ds = reader.GetChkSumDs();

            DataTable cdn = ds.Tables["tblcdn"];
            Assert.Equal(new[] { "CN1", "CN2" }, new[] { cdn.Rows[0]["nt_num"].ToString(), cdn.Rows[1]["nt_num"].ToString() });
            Assert.Equal(50.0, System.Convert.ToDouble(cdn.Rows[1]["txval"]));
            Assert.Equal(2, ds.Tables["tblitem"].Select("inv_type='cdn'").Length);
        }

        // GSTR-1 annexure 1 amended B2B credit note (B2BA) read into the invoice rows: the row
        // keeps the revised note number and the original note number it amends.
        [Fact]
        public void Anx1_B2baNote_KeepsTheOriginalNoteNumber()
        {
            var anx1 = (GSTRAnnx1)System.Activator.CreateInstance(typeof(GSTRAnnx1), "C1", new System.Collections.Specialized.NameValueCollection(), null, 16);
            typeof(GSTRAnnx1).GetMethod("CreateTableJson", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(anx1, null);

            typeof(GSTRAnnx1).GetMethod("ReadB2ba", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(anx1, new object[] {
                "{\"b2ba\":[{\"ctin\":\"33GSPTN0661G1ZC\",\"docs\":[{\"doctyp\":\"C\",\"pos\":\"33\",\"doc\":{\"num\":\"CN-02\",\"dt\":\"2019-07-10\",\"val\":1050},"
                + "\"odoc\":{\"num\":\"CN-01\",\"dt\":\"2019-06-10\"},\"items\":[{\"txval\":1000,\"rate\":5,\"igst\":50}]}]}]}" });

            var inv = (DataTable)typeof(GSTRAnnx1).GetField("TblInvoice", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(anx1);
            Assert.Equal(new object[] { "CN-02", "CN-01" }, new[] { inv.Rows[0]["nt_num"], inv.Rows[0]["ont_num"] });
        }

        // Amended SEZ credit notes (SEZWOPA, SEZWPA) read into the invoice rows: the original
        // note date is the date of the original note, not of the revised one.
        [Fact]
        public void Anx1_SezAmendedNotes_KeepTheOriginalNoteDate()
        {
            var anx1 = (GSTRAnnx1)System.Activator.CreateInstance(typeof(GSTRAnnx1), "C1", new System.Collections.Specialized.NameValueCollection(), null, 16);
            typeof(GSTRAnnx1).GetMethod("CreateTableJson", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(anx1, null);
            string docs = "[{\"ctin\":\"33GSPTN0661G1ZC\",\"docs\":[{\"ctin\":\"33GSPTN0661G1ZC\",\"doctyp\":\"C\",\"pos\":\"33\",\"doc\":{\"num\":\"CN-02\",\"dt\":\"2019-07-10\",\"val\":1050},"
                + "\"odoc\":{\"num\":\"CN-01\",\"dt\":\"2019-06-10\"},\"items\":[{\"txval\":1000,\"rate\":5,\"igst\":50}]}]}]";

            typeof(GSTRAnnx1).GetMethod("ReadSezWopa", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(anx1, new object[] { "{\"sezwopa\":" + docs + "}" });
            typeof(GSTRAnnx1).GetMethod("ReadSezWpa", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(anx1, new object[] { "{\"sezwpa\":" + docs + "}" });

            var inv = (DataTable)typeof(GSTRAnnx1).GetField("TblInvoice", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(anx1);
            Assert.Equal(new object[] { new System.DateTime(2019, 6, 10), new System.DateTime(2019, 6, 10) }, new[] { inv.Rows[0]["ont_dt"], inv.Rows[1]["ont_dt"] });
        }

        // GSTR-1 annexure 1 B2B invoice read into the invoice rows: the portal's day-month-year
        // date is read day first.
        [Fact]
        public void Anx1_B2b_DateIsReadDayFirst()
        {
            var anx1 = (GSTRAnnx1)System.Activator.CreateInstance(typeof(GSTRAnnx1), "C1", new System.Collections.Specialized.NameValueCollection(), null, 16);
            typeof(GSTRAnnx1).GetMethod("CreateTableJson", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(anx1, null);

            typeof(GSTRAnnx1).GetMethod("ReadB2b", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(anx1, new object[] {
                "{\"b2b\":[{\"ctin\":\"33GSPTN0661G1ZC\",\"docs\":[{\"doctyp\":\"I\",\"pos\":\"33\",\"doc\":{\"num\":\"B2B-01\",\"dt\":\"25-06-2019\",\"val\":1050},"
                + "\"items\":[{\"txval\":1000,\"rate\":5,\"igst\":50}]}]}]}" });

            var inv = (DataTable)typeof(GSTRAnnx1).GetField("TblInvoice", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(anx1);
            Assert.Equal(new System.DateTime(2019, 6, 25), inv.Rows[0]["idt"]);
        }
    }
}
