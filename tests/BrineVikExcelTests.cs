using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class BrineVikExcelTests
    {
        // Tally export: the master file that goes with every voucher export holds the
        // "Round Off" ledger under Duties & Taxes for the company named in the request.
        [Fact]
        public void TallyMasterXmlHoldsRoundOffLedgerForCompany()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tally_" + Guid.NewGuid().ToString("N"));
            TallyExport export = new TallyExport("C001", 2024);
            MethodInfo make = typeof(TallyExport).GetMethod("makemasterxml", BindingFlags.Instance | BindingFlags.NonPublic);

            string path = (string)make.Invoke(export, new object[] { dir, "C001", "Acme Traders" });

            XDocument xml = XDocument.Parse(File.ReadAllText(path));
            Assert.Equal("Acme Traders", xml.Descendants("SVCURRENTCOMPANY").Single().Value);
            XElement ledger = xml.Descendants("LEDGER").Single();
            Assert.Equal("Round Off", (string)ledger.Attribute("NAME"));
            Assert.Equal("Duties & Taxes", ledger.Element("PARENT").Value);
        }

        // Tally export: a company name with an ampersand or angle brackets still gives a master
        // file that reads as XML and names the company as it is.
        [Fact]
        public void TallyMasterXmlKeepsCompanyNameWithAmpersand()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tally_" + Guid.NewGuid().ToString("N"));
            TallyExport export = new TallyExport("C001", 2024);
            MethodInfo make = typeof(TallyExport).GetMethod("makemasterxml", BindingFlags.Instance | BindingFlags.NonPublic);

            string path = (string)make.Invoke(export, new object[] { dir, "C001", "Shah & Sons <Mumbai>" });

            XDocument xml = XDocument.Parse(File.ReadAllText(path));
            Assert.Equal("Shah & Sons <Mumbai>", xml.Descendants("SVCURRENTCOMPANY").Single().Value);
        }

        // Tally export, service lines: a line with no ledger name of its own is allocated to the
        // sales ledger of its own rate, not to the ledger named on an earlier line.
        [Fact]
        public void TallyServiceLineWithoutLedgerTakesItsRateLedger()
        {
            var lines = new DataTable();
            foreach (var c in new[] { "LEDGERNAME", "desc", "txval", "srt", "crt", "irt" }) lines.Columns.Add(c);
            lines.Rows.Add("Sales Consulting", "Consulting", "1000", "0", "0", "18");
            lines.Rows.Add("", "Repairs", "500", "0", "0", "5");
            TallyExport export = new TallyExport("C001", 2024);
            MethodInfo make = typeof(TallyExport).GetMethod("gstServiceXml", BindingFlags.Instance | BindingFlags.NonPublic);

            string xml = (string)make.Invoke(export, new object[] { lines.Select() });

            XElement[] entries = XElement.Parse("<R>" + xml + "</R>").Elements("LEDGERENTRIES.LIST").ToArray();
            Assert.Equal(2, entries.Length);
            Assert.Equal("Sales Consulting", entries[0].Element("ACCOUNTINGALLOCATIONS.LIST").Element("LEDGERNAME").Value);
            Assert.Equal("Sales State IGST 5%", entries[1].Element("ACCOUNTINGALLOCATIONS.LIST").Element("LEDGERNAME").Value);
        }

        // GSTR-2B reconciliation download (new layout): the sheet of a table id is named after
        // it, titled from the table list, and holds one line per invoice of each supplier, the
        // firm's records beside the portal's.
        [Fact]
        public void Gstr2BDetailSheetListsInvoicesOfEachSupplier()
        {
            var page = new BrineVik_GSTR1_excelFile5();
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(BrineVik_GSTR1_excelFile5).GetField("QueryParams", flags).SetValue(page,
                new System.Collections.Specialized.NameValueCollection { { "year", "2023" } });
            var states = new DataTable();
            states.Columns.Add("statecodenum");
            states.Columns.Add("Statename");
            states.Rows.Add("27", "Maharashtra");
            typeof(BrineVik_GSTR1_excelFile5).GetField("tblStateList", flags).SetValue(page, states);

            var dtmain = new DataTable();
            foreach (var c in new[] { "id", "srno", "obser", "particular" }) dtmain.Columns.Add(c);
            dtmain.Rows.Add("B2B", "3", "", "B2B Invoices");
            var ds = new DataSet();
            var parties = ds.Tables.Add();
            parties.Columns.Add("ctin");
            parties.Rows.Add("27AAACA1234A1Z5");
            var inv = ds.Tables.Add();
            foreach (var c in new[] { "ctin", "cname", "swperiod", "period", "source_year", "inum", "pos", "idt", "val", "txval",
                "iamt", "camt", "samt", "csamt", "CFS", "rchrg", "remark", "matchlevel_desc", "year",
                "swperiodGSTN", "source_yearGSTN", "inumGSTN", "posGSTN", "idtGSTN", "valGSTN", "txvalGSTN", "iamtGSTN",
                "camtGSTN", "samtGSTN", "csamtGSTN", "fldtr1GSTN", "cfs3BGSTN", "rchrgGSTN", "remarkGSTN", "matchlevel_descGSTN" })
                inv.Columns.Add(c);
            DataRow r = inv.NewRow();
            foreach (DataColumn c in inv.Columns) r[c] = "";
            r["ctin"] = "27AAACA1234A1Z5"; r["cname"] = "Acme Traders"; r["swperiod"] = "4"; r["period"] = "4";
            r["source_year"] = "2023"; r["inum"] = "INV-1"; r["pos"] = "27"; r["idt"] = "2023-04-05";
            r["val"] = "118"; r["txval"] = "100"; r["camt"] = "9"; r["samt"] = "9"; r["iamt"] = "0"; r["csamt"] = "0";
            r["swperiodGSTN"] = "4"; r["source_yearGSTN"] = "2023"; r["inumGSTN"] = "INV-1"; r["posGSTN"] = "27";
            r["idtGSTN"] = "2023-04-05"; r["valGSTN"] = "118"; r["txvalGSTN"] = "100"; r["camtGSTN"] = "9"; r["samtGSTN"] = "9";
            r["iamtGSTN"] = "0"; r["csamtGSTN"] = "0";
            inv.Rows.Add(r);
            ds.Tables.Add();

            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            int sheetno = 0;
            object[] args = { book, sheetno, "B2B", ds, dtmain };
            typeof(BrineVik_GSTR1_excelFile5).GetMethod("print_GSTR2BNewLayout_Detail_p23", flags).Invoke(page, args);

            NativeExcel.IWorksheet sheet = book.Worksheets[(int)args[1]];
            Assert.Equal("B2B INVOICE", sheet.Name);
            Assert.Equal("3 B2B Invoices", sheet.Cells["A1"].Value.ToString());
            var texts = new System.Collections.Generic.List<string>();
            for (int row = 1; row <= 10; row++)
                for (int col = 1; col <= 10; col++)
                    texts.Add(Convert.ToString(sheet.Cells[row, col].Value));
            Assert.Contains("Acme Traders", texts);
            Assert.Contains("INV-1", texts);
            Assert.Contains("Apr,2023", texts);
            Assert.Contains("Maharashtra", texts);
        }

        // Invoice print: the grand total is written out in words, in lakhs and crores, upper case,
        // whole rupees ending at RUPEE and paise after it.
        [Fact]
        public void InvoiceGrandTotalInWords()
        {
            var template = new TempleteCommon();
            Assert.Equal("ONE LAKH FIVE THOUSAND  RUPEE ", template.RupeeInWords(105000m));
            Assert.Equal("ONE THOUSAND ONE HUNDRED EIGHTY  RUPEE AND FIFTY PAISA", template.RupeeInWords(1180.50m));
        }

        // Duplicate-number download, inward notes: a note that is also in another month shows
        // its own month in the current-period columns, and a repeated note found in no other
        // month's table leaves the rest of the sheet to be written.
        [Fact]
        public void Gstr2DuplicateNoteShowsItsOwnMonth()
        {
            var page = new BrineVik_GSTR1_excelFile2();
            var ds = new DataSet();
            for (int t = 0; t < 8; t++) ds.Tables.Add();
            foreach (var c in new[] { "cgstin", "cname", "nt_num", "nt_dt", "Period", "year", "rsn" })
            {
                ds.Tables[4].Columns.Add(c);
                ds.Tables[6].Columns.Add(c);
            }
            foreach (var c in new[] { "cgstin", "cname", "nt_num" }) ds.Tables[5].Columns.Add(c);
            ds.Tables[4].Rows.Add("27AAACA1234A1Z5", "Acme Traders", "CN-1", "2023-05-10", "5", "2023", "Discount");
            ds.Tables[4].Rows.Add("27AAACA1234A1Z5", "Acme Traders", "CN-2", "2023-05-12", "5", "2023", "Discount");
            ds.Tables[6].Rows.Add("27AAACA1234A1Z5", "Acme Traders", "CN-1", "2023-04-20", "4", "2023", "Return");
            ds.Tables[5].Rows.Add("27AAACA1234A1Z5", "Acme Traders", "CN-2");
            ds.Tables[5].Rows.Add("27AAACA1234A1Z5", "Acme Traders", "CN-1");

            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            book.Worksheets.Add();
            typeof(BrineVik_GSTR1_excelFile2).GetMethod("duplicateInvoiceGSTR2", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(page, new object[] { ds, book, 2, "Acme Traders" });

            NativeExcel.IWorksheet sheet = book.Worksheets[2];
            int row = Enumerable.Range(1, 20).First(r => Convert.ToString(sheet.Cells[r, 2].Value) == "CN-1");
            Assert.Equal("May, 2023", Convert.ToString(sheet.Cells[row, 3].Value));
            Assert.Equal("April, 2023", Convert.ToString(sheet.Cells[row, 7].Value));
        }

        // GSTR-3B against GSTR-1 comparison download, month block: the GST Total column of the
        // cumulative rows adds the tax heads only, as on every other row, not the taxable value.
        [Fact]
        public void Gstr3BMonthCumulativeGstTotalIsTaxOnly()
        {
            var page = new BrineVik_GSTR1_excelFile2();
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(BrineVik_GSTR1_excelFile2).GetField("QueryStrings", flags).SetValue(page,
                new System.Collections.Specialized.NameValueCollection { { "finyear", "2019" }, { "filopt", "monthly" }, { "suppy_typ", "out" } });
            var dt = new DataTable();
            foreach (var c in new[] { "period", "pointnm", "mst_id", "tot_txval", "igst", "cgst", "sgst", "cess" }) dt.Columns.Add(c);
            dt.Columns["period"].DataType = typeof(int);
            dt.Rows.Add(4, "GSTR3B", "3B3_1", "1000", "0", "90", "90", "0");
            dt.Rows.Add(4, "GSTR1", "3B3_1", "900", "0", "81", "81", "0");
            dt.Rows.Add(4, "GSTR3B", "3B4_C", "500", "0", "45", "45", "0");
            dt.Rows.Add(4, "GSTR1", "3B4_C", "400", "0", "36", "36", "0");
            // The running figures start from the year's differences, as the page sets them.
            foreach (var sec in new[] { "_3", "_4" })
            {
                typeof(BrineVik_GSTR1_excelFile2).GetField("diff1Cumm" + sec, flags).SetValue(page, 100m);
                typeof(BrineVik_GSTR1_excelFile2).GetField("diff3Cumm" + sec, flags).SetValue(page, 9m);
                typeof(BrineVik_GSTR1_excelFile2).GetField("diff4Cumm" + sec, flags).SetValue(page, 9m);
            }

            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            book.Worksheets.Add();
            object[] args = { book, 1, 1, dt, 4, 7 };
            typeof(BrineVik_GSTR1_excelFile2).GetMethod("print_Gstr3B_SW_Compr_G1Month", flags).Invoke(page, args);

            NativeExcel.IWorksheet sheet = book.Worksheets[1];
            var rows = Enumerable.Range(1, (int)args[1]).Where(r => Convert.ToString(sheet.Cells[r, 1].Value) == "Cumulative Difference").ToList();
            Assert.Equal(2, rows.Count);
            foreach (int r in rows)
            {
                Assert.Equal("100", Convert.ToString(sheet.Cells[r, 2].Value));
                Assert.Equal("18", Convert.ToString(sheet.Cells[r, 7].Value));
            }
        }

        // GSTR-3B against GSTR-1 comparison download: a period's block heads the month and lists
        // the outward supplies as filed in GSTR-3B and as per GSTR-1, tax by tax.
        [Fact]
        public void Gstr3BComparisonBlockListsOutwardSuppliesOfThePeriod()
        {
            var page = new BrineVik_GSTR1_excelFile2();
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(BrineVik_GSTR1_excelFile2).GetField("QueryStrings", flags).SetValue(page,
                new System.Collections.Specialized.NameValueCollection { { "suppy_typ", "out" } });
            var dtl = new DataTable();
            foreach (var c in new[] { "period", "src", "id", "descrip", "tot_txval", "igst", "cgst", "sgst", "cess" }) dtl.Columns.Add(c);
            dtl.Columns["period"].DataType = typeof(int);
            dtl.Rows.Add(4, "1_3bsw", "1", "Taxable outward supplies", "1000", "0", "90", "90", "0");
            dtl.Rows.Add(4, "2_g1autocal", "1", "B2B invoices", "1000", "0", "90", "90", "0");
            dtl.Rows.Add(5, "1_3bsw", "1", "May supplies", "5", "0", "0", "0", "0");
            var rmk = new DataTable();
            foreach (var c in new[] { "period", "mst_id", "remark" }) rmk.Columns.Add(c);
            rmk.Columns["period"].DataType = typeof(int);

            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            book.Worksheets.Add();
            object[] args = { 2023, 4, "monthly", 1, dtl, rmk, book, 0 };
            typeof(BrineVik_GSTR1_excelFile2).GetMethod("Print_G3B_SW_Compr_G1_Yr", flags).Invoke(page, args);

            NativeExcel.IWorksheet sheet = book.Worksheets[1];
            var texts = new System.Collections.Generic.List<string>();
            for (int row = 1; row <= (int)args[7]; row++)
                for (int col = 1; col <= 7; col++)
                    texts.Add(Convert.ToString(sheet.Cells[row, col].Value));
            var shown = texts.Where(t => t != "").ToList();
            Assert.Equal("April", shown[0]);
            Assert.Contains("Taxable outward supplies", shown);
            Assert.Contains("B2B invoices", shown);
            Assert.DoesNotContain("May supplies", shown);
            // GST total of the 3B line: IGST 0 + CGST 90 + SGST 90 + cess 0.
            Assert.Equal("180", shown[shown.IndexOf("Taxable outward supplies") + 6]);
        }
    }
}
