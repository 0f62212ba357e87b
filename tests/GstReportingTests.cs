using System;
using System.Data;
using System.IO;
using System.Reflection;
using GstReporting;
using NativeExcel;
using RTFDoc;
using Xunit;

namespace Tests
{
    public class GstReportingTests
    {
        // The rows the recipient-wise summary page loads: invoices in Tables[0] (sorted by party),
        // the period in Tables[1].
        private static DataSet SummaryRows()
        {
            var ds = new DataSet();
            DataTable inv = ds.Tables.Add("Inv");
            foreach (string c in new[] { "ctin", "Cname", "fp", "idts", "inum", "trans", "nature", "pos", "val", "txval", "iamt", "camt", "samt", "csamt" })
                inv.Columns.Add(c);
            inv.Rows.Add("27AAACA1234A1Z5", "Alpha Traders", "042019", "05/04/2019", "INV-1", "B2B", "Goods", "27", "1180", "1000", "0", "90", "90", "0");
            inv.Rows.Add("27AAACA1234A1Z5", "Alpha Traders", "042019", "09/04/2019", "INV-2", "B2B", "Goods", "27", "590", "500", "0", "45", "45", "0");
            inv.Rows.Add("29BBBCB5678B1Z3", "Beta Stores", "042019", "12/04/2019", "INV-3", "B2B", "Goods", "29", "236", "200", "36", "0", "0", "0");
            DataTable per = ds.Tables.Add("Period");
            per.Columns.Add("Dfrom"); per.Columns.Add("Dto");
            per.Rows.Add("01/04/2019", "30/04/2019");
            return ds;
        }

        // Job: a return report written as RTF from given rows (one heading, table and total row
        // per party).
        [Fact]
        public void RecipientSummary_WritesRtfReportFromRows()
        {
            var rtf = new RTF();
            new ClsRecSumSummary(SummaryRows(), 2019, "1").PrintRTF(rtf, 4, 4, "Outward supplies");
            byte page = 0, copies = 0; bool cut = false, last = true;
            string text = rtf.closeRTFWeb(ref page, ref copies, ref cut, ref last);

            Assert.StartsWith("{\\rtf1", text);
            Assert.EndsWith("}", text);
            Assert.Contains("Ledger details of Outward supplies", text);
            Assert.Contains("Alpha Traders", text);
            Assert.Contains("Beta Stores", text);
            Assert.Contains("INV-3", text);
            // Alpha's two invoices total 1770 (1180 + 590) in its bold total row.
            Assert.Contains("\\b 1770}", text);
            Assert.Contains("\\landscape", text);
            Assert.Equal(text.Split('{').Length, text.Split('}').Length);
        }

        // Job: the same report as an Excel workbook.
        [Fact]
        public void RecipientSummary_WritesExcelReportFromRows()
        {
            IWorkbook book = Factory.CreateWorkbook();
            new ClsRecSumSummary(SummaryRows(), 2019, "1").CreateExeclBook(ref book, 1, "Outward supplies");

            IWorksheet sheet = book.Worksheets[1];
            Assert.Equal("Ledger details of Outward supplies", sheet.Cells["A1"].Value.ToString());
            Assert.Equal("From 01/04/2019 to 30/04/2019", sheet.Cells["A2"].Value.ToString());
        }

        // A table of text columns holding the given rows.
        private static DataTable Rows(string name, string[] cols, params object[][] rows)
        {
            var t = new DataTable(name);
            foreach (string c in cols) t.Columns.Add(c);
            foreach (object[] r in rows) t.Rows.Add(r);
            return t;
        }

        private static string ReportPath()
        {
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gstreportingtests.rtf");
        }

        // Job: the GSTR-3B offset-liability report from saved portal replies. A filing whose
        // saved reply is empty still gets its block instead of stopping the whole report.
        [Fact]
        public void OffsetLiability_PrintsFilingWithEmptySavedReply()
        {
            DataTable dt = Rows("res", new[] { "response", "lastcheckdate" }, new object[] { "", "" });
            string text = new GstPrintReport().print_GSTR3BOffset_Liability(ReportPath(), "", "Alpha Traders", dt.Select(), 2019, "042019");

            Assert.Contains("Alpha Traders", text);
            Assert.Contains("GSTR3B-Offset Liability detail as on", text);
        }

        // Job: the GSTR-1 report. A CDN table without an idt column prints (the invoice date
        // comes from nt_dt), and the EXP total under Cess adds the cess amounts.
        [Fact]
        public void Gstr1Report_PrintsCdnWithoutIdtAndExpCessTotal()
        {
            var cdn = new DataSet();
            cdn.Tables.Add(Rows("cdn", new[] { "src", "ctin", "CName", "nt_num", "nt_dtstr", "ntty", "val", "inum", "nt_dt", "txval", "iamt", "camt", "samt", "csamt", "updby", "ActionToFile" },
                new object[] { "G", "27AAACA1234A1Z5", "Alpha Traders", "CN-9", "2019-05-10", "C", "118", "INV-1", "2019-05-10", "100", "0", "9", "9", "0", "R", "" }));
            var exp = new DataSet();
            exp.Tables.Add(Rows("exp", new[] { "src", "inum", "idt_str", "sbpcode", "val", "sbnum", "sbdt_str", "txval", "iamt", "csamt", "ActionToFile" },
                new object[] { "G", "EXP-1", "2019-05-02", "INNSA1", "1180", "SB1", "2019-05-03", "1000", "180", "12.50", "" },
                new object[] { "G", "EXP-2", "2019-05-04", "INNSA1", "590", "SB2", "2019-05-05", "500", "90", "7.50", "" }));

            string text = new GstPrintReport().print_GSTR1A(ReportPath(), "Alpha Traders", null, null, cdn, null, null, null, null, null, null, null, null, exp,
                null, null, null, null, null, null, null, "Alpha Traders", "2019-2020", "");

            Assert.Contains("CN-9", text);
            Assert.Contains("EXP-2", text);
            // Cess 12.50 + 7.50 in the bold totals row.
            Assert.Contains("\\b 20.00}", text);
        }

        // Job: the GSTR-1 report. Notes to unregistered persons (CDNUR) and their amendments
        // (CDNURA) are printed.
        [Fact]
        public void Gstr1Report_PrintsUnregisteredNotes()
        {
            string[] cols = { "src", "nt_num", "nt_dtstr", "ntty", "rsn", "val", "flag", "updby", "ActionToFile" };
            var cdnur = new DataSet();
            cdnur.Tables.Add(Rows("cdnur", cols, new object[] { "G", "UCN-5", "2019-05-12", "C", "01", "590", "", "R", "" }));
            var cdnura = new DataSet();
            cdnura.Tables.Add(Rows("cdnura", cols, new object[] { "G", "UCN-6", "2019-05-14", "D", "01", "236", "", "R", "" }));

            string text = new GstPrintReport().print_GSTR1A(ReportPath(), "Alpha Traders", null, null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, cdnur, cdnura, null, null, "Alpha Traders", "2019-2020", "");

            Assert.Contains("UCN-5", text);
            Assert.Contains("UCN-6", text);
        }

        // Job: the counter-party (GSTR-2A / GSTR-4) report. Amended notes found only in the
        // second CDNA table are listed, and a TDS data set of a single table prints.
        [Fact]
        public void CounterPartyReport_PrintsCdnaOfSecondTableAndSingleTableTds()
        {
            string[] noteCols = { "src", "ctin", "CName", "nt_num", "nt_dtstr", "ntty", "rsn", "val", "inum", "idt", "txval", "iamt", "camt", "samt", "csamt", "updby", "ActionToFile" };
            System.Func<DataSet> empty2 = () => { var d = new DataSet(); d.Tables.Add(Rows("t1", new[] { "src" })); d.Tables.Add(Rows("t2", new[] { "src" })); return d; };
            var cdna = new DataSet();
            cdna.Tables.Add(Rows("t1", noteCols));
            cdna.Tables.Add(Rows("t2", noteCols, new object[] { "G", "29BBBCB5678B1Z3", "Beta Stores", "CN-77", "2019-06-10", "C", "01", "236", "INV-3", "2019-04-12", "200", "36", "0", "0", "0", "R", "" }));
            var tds = new DataSet();
            tds.Tables.Add(Rows("t1", new[] { "src", "gstin_deductor", "deductorName", "amt_ded", "iamt", "camt", "samt" },
                new object[] { "G", "27CCCCC1111C1Z1", "Gamma Deductor", "10000", "200", "0", "0" }));

            var printer = new GstPrintReport();
            foreach (string text in new[] {
                printer.print_GSTR2A(ReportPath(), "Alpha Traders", empty2(), empty2(), empty2(), cdna, tds, "Alpha Traders", "2019-2020", new DataSet()),
                printer.print_GSTR4(ReportPath(), "Alpha Traders", empty2(), empty2(), empty2(), cdna, tds, "Alpha Traders", "2019-2020", new DataSet()) })
            {
                Assert.Contains("(Uploaded by Counter Party)-CDNA", text);
                Assert.Contains("CN-77", text);
                Assert.Contains("Gamma Deductor", text);
            }
        }

        // Job: the client list by turnover. With a filing-frequency choice and a turnover band
        // both set, a client of the other frequency stays out of the list.
        [Fact]
        public void ClientTurnoverList_KeepsFrequencyFilterWithTurnoverBand()
        {
            var ds = new DataSet();
            ds.Tables.Add(Rows("cl", new[] { "codeno", "businessnm", "GSTIN", "regopt", "isoptqtr", "Aggr_TurnoverPY", "Aggr_TurnoverAprToJune", "address" },
                new object[] { "1", "Quarterly Alpha", "27AAACA1234A1Z5", "Regular_Taxpayer", "1", "1000000", "0", "Shop 1~Main Road~~~Pune~MH~411001~020~1234~" },
                new object[] { "2", "Monthly Beta", "29BBBCB5678B1Z3", "Regular_Taxpayer", "0", "2000000", "0", "Shop 2~Ring Road~~~Pune~MH~411002~020~5678~" }));
            var printer = new GstPrintReport { setcltype = 1, setturnovertype = 2, setassyear = 2019 };

            string text = printer.print_ListofClientTurnover(ReportPath(), ds, 2019, 0);

            Assert.Contains("Quarterly Alpha", text);
            Assert.DoesNotContain("Monthly Beta", text);
        }

        // Job: the GSTR-3 report printed from the return's detail rows. A state whose revised
        // goods invoices come as both G and GI rows lists each invoice once (7.4), and a refund
        // claim with no IGST row shows no IGST amount left over from the claim above it (12).
        [Fact]
        public void Gstr3PrintsRevisedGoodsOnceAndRefundHeadsPerClaim()
        {
            var soft = new DataTable();
            foreach (string c in ("detail_type ty ex_tp state_cd state_nm mon gstin gstin_nm gstin_ec docty num desc val txval " +
                "iamt camt samt csamt cess irt crt srt csrt txrt tx_r itx ctx stx cstx aval i_int c_int s_int ce_int iint cint sint csint " +
                "itc_i itc_c itc_s itc_cs tc_i tc_c tc_s tc_cs ret_period bankacc debitno tax int fee pen oth").Split(' '))
                soft.Columns.Add(c);
            DataRow r = soft.Rows.Add("isup.rev_inv.dt", "G", "", "27", "Maharashtra", "042019", "27AAACA1234A1Z5", "Alpha Traders");
            r["docty"] = "INV"; r["val"] = "1111.11";
            r = soft.Rows.Add("isup.rev_inv.dt", "GI", "", "27", "Maharashtra", "042019", "27AAACA1234A1Z5", "Alpha Traders");
            r["docty"] = "INV"; r["val"] = "2222.22";
            r = soft.Rows.Add("refclm.i_rfclm", "", "", "", "", "", "27AAACA1234A1Z5", "Alpha Traders");
            r["ret_period"] = "042019"; r["bankacc"] = "111"; r["debitno"] = "D1"; r["tax"] = "5555.55";
            r = soft.Rows.Add("refclm.cgstrefclm", "", "", "", "", "", "29BBBCB5678B1Z3", "Beta Stores");
            r["ret_period"] = "042019"; r["bankacc"] = "222"; r["debitno"] = "D2"; r["tax"] = "77.77";
            var info = new DataTable();
            foreach (string c in new[] { "GSTIN", "Name", "Address", "Month", "Year" })
                info.Columns.Add(c);
            info.Rows.Add("27AAACA1234A1Z5", "Alpha Traders", "Pune", "4", "2019");

            var rtf = new RTF();
            new ClsGSTR3(new GSTRJson.GSTR3Summary(), soft, null, info).PrintRTF(rtf);
            byte page = 0, copies = 0; bool cut = false, last = true;
            string text = rtf.closeRTFWeb(ref page, ref copies, ref cut, ref last);

            foreach (string amount in new[] { "1111.11", "2222.22", "5555.55", "77.77" })
                Assert.Equal(1, text.Split(new[] { amount }, System.StringSplitOptions.None).Length - 1);
        }

        // Job: the same 7.4 with revised invoices of two suppliers in one state: each row shows
        // its own supplier and month.
        [Fact]
        public void Gstr3PrintsEachRevisedInvoiceWithItsSupplier()
        {
            var soft = new DataTable();
            foreach (string c in ("detail_type ty ex_tp state_cd state_nm mon gstin gstin_nm gstin_ec docty num desc val txval " +
                "iamt camt samt csamt cess irt crt srt csrt txrt tx_r itx ctx stx cstx aval i_int c_int s_int ce_int iint cint sint csint " +
                "itc_i itc_c itc_s itc_cs tc_i tc_c tc_s tc_cs ret_period bankacc debitno tax int fee pen oth").Split(' '))
                soft.Columns.Add(c);
            soft.Rows.Add("isup.rev_inv.dt", "G", "", "27", "Maharashtra", "042019", "27AAACA1234A1Z5", "Alpha Traders", "", "INV");
            soft.Rows.Add("isup.rev_inv.dt", "G", "", "27", "Maharashtra", "052019", "27BBBCB5678B1Z3", "Beta Stores", "", "INV");
            var info = new DataTable();
            foreach (string c in new[] { "GSTIN", "Name", "Address", "Month", "Year" })
                info.Columns.Add(c);
            info.Rows.Add("27AAACA1234A1Z5", "Alpha Traders", "Pune", "4", "2019");

            var rtf = new RTF();
            new ClsGSTR3(new GSTRJson.GSTR3Summary(), soft, null, info).PrintRTF(rtf);
            byte page = 0, copies = 0; bool cut = false, last = true;
            string text = rtf.closeRTFWeb(ref page, ref copies, ref cut, ref last);

            foreach (string value in new[] { "27BBBCB5678B1Z3", "Beta Stores", "052019" })
                Assert.Contains(value, text);
        }
    

        // Job: the purchase register printed as RTF. The name row shows the taxpayer's legal
        // name, not the GSTIN.
        [Fact]
        public void PurchaseRegisterPrintsTaxpayerName()
        {
            var ds = new DataSet();
            ds.Tables.Add(Rows("PINFO", new[] { "GSTIN", "LegalNamePAN", "TradeName" }, new object[] { "27AAACB1234C1Z5", "Brine Traders Pvt Ltd", "Brine" }));

            var rtf = new RTF();
            new PurchReg(ds, 2019, "04").PrintRTF(rtf);
            byte page = 0, copies = 0; bool cut = false, last = true;
            string text = rtf.closeRTFWeb(ref page, ref copies, ref cut, ref last);

            Assert.Contains("Brine Traders Pvt Ltd", text);
        }

        // Job: the GSTR-2 return printed as RTF. A period of 24 (January-March) prints, and a 6D
        // amended note row shows its invoice number, original note number and eligibility.
        [Fact]
        public void Gstr2PrintsQuarterPeriodAndAmendedNoteDetails()
        {
            var ds = new DataSet();
            foreach (string t in ("PINFO dtOtherDetails TblAmd1 TblAmd2 TblAmd3 TblAmd4 TblAT TblATPD TblB2B TblB2BItem TblCrdtRec TblMisMatch " +
                "Tblb2bur Tblcdn Tblcdna TblcdnaItem Tblcdnur Tblhsnsum Tblimp_g Tblimp_s Tblitc_rvsl Tblnil_supplies").Split(' '))
            {
                DataTable table = ds.Tables.Add(t);
                foreach (string c in ("GSTIN LegalNamePAN TradeName AuthSignatury AuthDesig ReturnPlace ReturnDate CodeNo RetFileText " +
                    "invId noteid ctin oldctin cgstin oldcgstin state_cd inum idt orginum orgidt nt_num nt_dt org_nt_num org_nt_dt val pos " +
                    "strpos rchrg reference ctype InterIntra nature desc hsn_sc ItemUnit qty Rate rate txval iamt camt samt csamt CessAmt CsAmt " +
                    "cessamt igst cgst sgst cess eligibilitytype igstavbl cgstavbl sgstavbl cessavbl cmp_amt cmp_amt_mn exmpt_amt exmpt_amt_mn " +
                    "nilrate_amt nilrate_amt_mn nongst_amt nongst_amt_mn docnum docdt sbnum sbdt inv_no inv_dt inv_val valtxpaid eff_liability " +
                    "ent_src ent_type mst_des mstr_des").Split(' '))
                    table.Columns.Add(c);
            }
            ds.Tables["PINFO"].Rows.Add("27AAACB1234C1Z5", "Brine Traders", "Brine");
            ds.Tables["dtOtherDetails"].Rows.Add(null, null, null, null, null, null, "", "C1", "");
            DataRow note = ds.Tables["Tblcdna"].Rows.Add();
            note["noteid"] = "1"; note["cgstin"] = "29BBBCB5678B1Z3"; note["inum"] = "INV-77"; note["org_nt_num"] = "CN-OLD-7"; note["val"] = "4321.50";
            DataRow item = ds.Tables["TblcdnaItem"].Rows.Add();
            item["noteid"] = "1"; item["Rate"] = "18"; item["iamt"] = "777.77"; item["eligibilitytype"] = "CP";
            ds.Relations.Add("Relcdna", ds.Tables["Tblcdna"].Columns["noteid"], ds.Tables["TblcdnaItem"].Columns["noteid"]);

            var rtf = new RTF();
            new ClsGSTR2_New(ds, 2018, "24").PrintRTF(rtf);
            byte page = 0, copies = 0; bool cut = false, last = true;
            string text = rtf.closeRTFWeb(ref page, ref copies, ref cut, ref last);

            Assert.Contains("INV-77", text);
            Assert.Contains("CN-OLD-7", text);
            Assert.Contains("Capital Goods", text);
        }

        // The form printers log through HttpContext.Current.Server.MapPath; a bare request
        // context (no application) maps every path to "", so no log or file is written.
        internal static string InRequest(Func<string> print)
        {
            Type context = Type.GetType("System.Web.HttpContext, System.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true);
            object request = Activator.CreateInstance(context.Assembly.GetType("System.Web.HttpRequest"), "", "http://localhost/", "");
            object response = Activator.CreateInstance(context.Assembly.GetType("System.Web.HttpResponse"), TextWriter.Null);
            PropertyInfo current = context.GetProperty("Current");
            current.SetValue(null, Activator.CreateInstance(context, request, response));
            try { return print(); }
            finally { current.SetValue(null, null); }
        }

        // A saved online form as the forms report page loads it: its element rows in Tables[0]
        // (Id, CtrlType, DataType, ElementLabel, ElementData, Enum, ColumnWidth, ParentTableId)
        // and its "form" row.
        private static DataSet FormRows(int formId, params object[][] rows)
        {
            var ds = new DataSet();
            DataTable t = ds.Tables.Add("elements");
            t.Columns.Add("Id", typeof(int));
            foreach (string c in new[] { "FormId", "CtrlType", "DataType", "ElementLabel", "ElementLabelOut", "ElementData", "Enum", "ColumnWidth", "ParentTableId",
                "ExcludeForOut", "RowData", "ParentRowId", "MandatoryBaseID", "MandatoryBaseValues", "IsInput", "ParentBlockId", "divStatus", "DataIndex", "RowIndex" })
                t.Columns.Add(c);
            foreach (object[] r in rows)
            {
                DataRow dr = t.NewRow();
                dr["Id"] = r[0]; dr["FormId"] = formId.ToString(); dr["CtrlType"] = r[1]; dr["DataType"] = r[2]; dr["ElementLabel"] = r[3];
                dr["ElementData"] = r[4]; dr["Enum"] = r[5]; dr["ColumnWidth"] = r[6]; dr["ParentTableId"] = r[7]; dr["IsInput"] = "True";
                t.Rows.Add(dr);
            }
            DataTable form = ds.Tables.Add("form");
            form.Columns.Add("FormName"); form.Columns.Add("Description");
            form.Rows.Add("Test form", "");
            return ds;
        }

        // Three radio options two to a row, a table with one child row, a heading after it, and a
        // second table whose children are the last rows of the form.
        private static object[][] RadioAndTables(params object[][] lastChildren)
        {
            var rows = new System.Collections.Generic.List<object[]> {
                new object[] { 1, "rdo", "", "Supply type", "S", "G^Option-A~S^Option-B~B^Option-C", "2", "0" },
                new object[] { 2, "table", "", "Head A~Head B", "", "", "1~1", "-1" },
                new object[] { 3, "lbl", "", "Cell A1~Cell B1", "", "", "", "2" },
                new object[] { 4, "lbl", "out_Heading", "Closing heading", "", "", "", "0" },
                new object[] { 5, "table", "", "Head C~Head D", "", "", "1~1", "-1" } };
            rows.AddRange(lastChildren);
            return rows.ToArray();
        }

        // Job: a saved online form printed as RTF (CreateReport). Every radio option prints, the
        // row after a table's children prints, and children ending the form do not abort it.
        [Fact]
        public void FormReport_PrintsAllRadioOptionsAndRowsAroundTables()
        {
            DataSet ds = FormRows(4, RadioAndTables(new object[] { 6, "lbl", "", "Cell C1~Cell D1", "", "", "", "5" }));
            string text = InRequest(() => new Report_AllForms().CreateReport("1", ds, 2018));

            Assert.Contains("Option-C", text);
            Assert.Contains("Closing heading", text);
            Assert.Contains("Cell C1", text);
        }

        // Job: Annexure-A of a saved form (CreateAnnexureAReport), the same rows, the last child
        // being the data row already shown inline in the row above it.
        [Fact]
        public void AnnexureAReport_PrintsAllRadioOptionsAndRowsAroundTables()
        {
            DataSet ds = FormRows(20, RadioAndTables(
                new object[] { 6, "lbl", "", "Turnover~##$$7", "", "", "", "5" },
                new object[] { 7, "txt", "", "", "4242", "", "", "5" }));
            string text = InRequest(() => new Report_AllForms().CreateAnnexureAReport("1", ds));

            Assert.Contains("Option-C", text);
            Assert.Contains("Closing heading", text);
            Assert.Contains("4242", text);
        }

        // Job: the GSTR-10 final return (CreateReportGSTR10) for a client whose registration
        // row is missing: items 2 to 7 and the verification name print blank.
        [Fact]
        public void Gstr10Report_PrintsWithoutRegistrationRow()
        {
            var ds = new DataSet();
            ds.Tables.Add("registration");
            foreach (string g in new[] { "grd_2", "grd_3", "grd_4" }) ds.Tables.Add(g).Columns.Add("GoodsType");
            ds.Tables.Add("grd_5").Columns.Add("srno", typeof(int));
            DataTable paid = ds.Tables.Add("grd_6");
            foreach (string c in new[] { "Description", "AmountPayable", "AmountPaid" }) paid.Columns.Add(c);

            string text = InRequest(() => new Report_AllForms().CreateReportGSTR10("1", ds, "27AAACB1234C1Z5"));

            Assert.Contains("FORM GSTR-10", text);
            Assert.Contains("27AAACB1234C1Z5", text);
        }
    }
}
