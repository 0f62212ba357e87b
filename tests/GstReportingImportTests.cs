using System;
using System.Data;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>GstReporting's import and display-form jobs that run without a database.</summary>
    public class GstReportingImportTests
    {
        /// <summary>
        /// e-way bill import: the sheet "eWayBill" of a workbook, read as the import page reads it
        /// (NativeExcel UsedRange.GetDataTable(true, false)), gets its columns named from the
        /// template's heading row, and the heading row goes.
        /// </summary>
        [Fact]
        public void EwayBillSheetColumnsAreNamedFromTheHeadingRow()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gstreporting-tests");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, Guid.NewGuid().ToString("N") + "-ewb.xlsx");
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            NativeExcel.IWorksheet sheet = book.Worksheets.Add();
            sheet.Name = "eWayBill";
            sheet.Cells[1, 1].Value = "e-Way Bill bulk upload";
            string[] heads = { "Supply Type *", "Sub Type *", "Doc Type *", "Doc No *", "Remarks" };
            for (int c = 0; c < heads.Length; c++) sheet.Cells[2, c + 1].Value = heads[c];
            string[] data = { "Outward", "Supply", "Tax Invoice", "INV/001", "x" };
            for (int c = 0; c < data.Length; c++) sheet.Cells[3, c + 1].Value = data[c];
            book.SaveAs(file);

            DataTable table = NativeExcel.Factory.OpenWorkbook(file).Worksheets["eWayBill"].UsedRange.GetDataTable(true, false);
            DataSet ds = new DataSet();
            ds.Tables.Add(table);
            ds.Tables[0].TableName = "eWayBill";

            var eway = new GstReporting.GSTREWBImport.Import { Contant_ds = ds };
            eway.mapRowColumn();

            DataTable t = eway.Contant_ds.Tables["eWayBill"];
            Assert.Equal(new[] { "supplyType", "subSupplyType", "docType", "docNo", "blankrt_4" },
                new[] { t.Columns[0].ColumnName, t.Columns[1].ColumnName, t.Columns[2].ColumnName, t.Columns[3].ColumnName, t.Columns[4].ColumnName });
            DataRow[] rows = t.Select();
            Assert.Single(rows);
            Assert.Equal("INV/001", rows[0]["docNo"].ToString());
        }

        /// <summary>GSTR-7 display form: the return's details and deductee rows as RTF.</summary>
        [Fact]
        public void Gstr7DisplayFormPrintsTheDeducteeRows()
        {
            DataSet ds = new DataSet();
            DataTable info = ds.Tables.Add("Info");
            foreach (string c in new[] { "GSTIN", "LegalName", "TradeName", "AuthSignatury", "AuthDesig", "ReturnPlace", "ReturnDate" })
                info.Columns.Add(c);
            info.Rows.Add("27AAACB1234C1Z5", "Brine Traders", "Brine", "A. Kumar", "Director", "Pune", "10/02/2019");
            DataTable tds = ds.Tables.Add("tds");
            foreach (string c in new[] { "gstin_ded", "amt_ded", "iamt", "camt", "samt" })
                tds.Columns.Add(c);
            tds.Rows.Add("07AAACC9999D1Z1", "250000", "0", "2500", "2500");
            DataTable tdsa = ds.Tables.Add("tdsa");
            foreach (string c in new[] { "omonth", "ogstin_ded", "oamt_ded", "gstin_ded", "amt_ded", "iamt", "camt", "samt" })
                tdsa.Columns.Add(c);

            RTFDoc.RTF rtf = new RTFDoc.RTF();
            GstReporting.Displayform.GSTR7.PrintRTF(rtf, ds, 2018, "2");
            byte page = 0, copy = 0; bool cutter = false, endLast = false;
            string text = rtf.closeRTFWeb(ref page, ref copy, ref cutter, ref endLast);

            Assert.StartsWith("{\\rtf", text);
            Assert.Contains("Form GSTR-7", text);
            Assert.Contains("07AAACC9999D1Z1", text);
            Assert.Contains("250000", text);
            Assert.Contains("Brine Traders", text);
        }
            /// <summary>
        /// GSTR-9C export (the reconciliation statement page's Excel download): the basic details
        /// go to sheet Part-I and the table 5 rows of part 2 to sheet Part-II, values as numbers.
        /// </summary>
        [Fact]
        public void Gstr9cExcelExportWritesBasicDetailsAndTable5()
        {
            DataSet ds = new DataSet();
            DataTable info = ds.Tables.Add("gstr9cpdf");
            foreach (string c in new[] { "GSTIN", "LegalNamePAN", "TradeName" }) info.Columns.Add(c);
            info.Rows.Add("27AAACB1234C1Z5", "Brine Traders", "Brine");
            DataTable data = ds.Tables.Add("gstr9cdata");
            foreach (string c in new[] { "part", "mst_id", "act_name", "liable_to_audit", "snoalfa", "descrip", "shign", "val", "reason" })
                data.Columns.Add(c);
            data.Columns["part"].DataType = typeof(int);
            data.Rows.Add(1, "4", "Companies Act, 2013", "Y", "", "", "", "", "");
            data.Rows.Add(2, "5", "", "", "A", "Turnover (including exports) as per audited financial statements", "", "125000.50", "");

            NativeExcel.IWorkbook book = new GstReporting.ClsGSTR9C().ExcelExpGstr9CData(ds, 2019);

            NativeExcel.IWorksheet part1 = book.Worksheets["Part-I"];
            Assert.Equal("Basic Details", part1.Cells["A1"].Value.ToString());
            Assert.Equal("27AAACB1234C1Z5", part1.Cells["F4"].Value.ToString());
            Assert.Equal("Companies Act, 2013", part1.Cells["F7"].Value.ToString());
            NativeExcel.IWorksheet part2 = book.Worksheets["Part-II"];
            Assert.Equal("A", part2.Cells["A4"].Value.ToString());
            Assert.Equal(125000.50m, Convert.ToDecimal(part2.Cells["Q4"].Value));
        }

        /// <summary>
        /// The Excel importer as its jobs leave it for the value steps, built without its
        /// constructor (which reads units.json through the web context and the database).
        /// </summary>
        private static Gst_XLimport.ClsXLimport XlImporter(string supplyType)
        {
            var imp = (Gst_XLimport.ClsXLimport)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Gst_XLimport.ClsXLimport));
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            typeof(Gst_XLimport.ClsXLimport).GetField("regexDecimal", flags).SetValue(imp, "[^-0-9.]");
            typeof(Gst_XLimport.ClsXLimport).GetField("_SupplyType", flags).SetValue(imp, supplyType);
            return imp;
        }

        /// <summary>
        /// Excel import, B2C sheet: after the fill, each b2c voucher (docNature "b2c") gets its
        /// value from its lines, taxable amount plus taxes.
        /// </summary>
        [Fact]
        public void XlImportB2cVoucherValueIsItsLinesWithTax()
        {
            DataTable vch = new DataTable();
            vch.Columns.Add("VOUCHER_Id", typeof(int)); vch.Columns.Add("docNature"); vch.Columns.Add("VAL");
            vch.Rows.Add(1, "b2c", "");
            DataTable inv = new DataTable();
            inv.Columns.Add("Voucher_Id", typeof(int));
            foreach (string c in new[] { "Amount", "IGST_Amt", "CGST_Amt", "SGST_Amt", "Cess_Amt" }) inv.Columns.Add(c, typeof(decimal));
            inv.Rows.Add(1, 1000m, 0m, 90m, 90m, 0m);

            typeof(Gst_XLimport.ClsXLimport).GetMethod("setinvoicevalues_new", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(XlImporter("out"), new object[] { vch, inv, "b2c" });

            Assert.Equal("1180.00", vch.Rows[0]["VAL"].ToString());
        }

        /// <summary>
        /// Excel import, proportionate taxes: a voucher booked with CGST 101 and SGST 101 whose
        /// lines carry CGST 30 and 70 and no SGST gets both heads shared 30.30 / 70.70.
        /// </summary>
        [Fact]
        public void XlImportProportionateSgstOfCgstOnlyLinesAddsUpToTheBookedSgst()
        {
            DataTable inv = new DataTable();
            inv.Columns.Add("Voucher_Id", typeof(int));
            foreach (string c in new[] { "IGST_Amt", "CGST_Amt", "SGST_Amt", "Cess_Amt", "IGST_Tally", "CGST_Tally", "SGST_Tally", "Cess_Tally" }) inv.Columns.Add(c, typeof(decimal));
            foreach (string c in new[] { "IGST_Rate", "CGST_Rate", "SGST_Rate", "txtype" }) inv.Columns.Add(c);
            inv.Rows.Add(1, 0m, 30m, 0m, 0m, 0m, 101m, 101m, 0m, "0", "9", "0", "");
            inv.Rows.Add(1, 0m, 70m, 0m, 0m, 0m, 101m, 101m, 0m, "0", "9", "0", "");

            typeof(Gst_XLimport.ClsXLimport).GetMethod("setPropionatevalues", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(XlImporter("out"), new object[] { inv, new DataTable() });

            Assert.Equal(101m, (decimal)inv.Compute("sum(CGST_Amt)", ""));
            Assert.Equal(101m, (decimal)inv.Compute("sum(SGST_Amt)", ""));
            Assert.Equal(30.30m, (decimal)inv.Rows[0]["SGST_Amt"]);
        }

        /// <summary>
        /// GSTR-7 and GSTR-8 sheet imports (the import page's "GST" offline-tool workbook): a
        /// workbook with the main sheet alone, which the sheet check accepts, gets its columns
        /// named and its header rows dropped; a sheet holding only its header rows is left with
        /// no rows.
        /// </summary>
        [Fact]
        public void Gstr7And8SheetImportTakesAWorkbookWithTheMainSheetAlone()
        {
            DataSet tdsBook = new DataSet();
            DataTable tds = tdsBook.Tables.Add("3 TDS");
            for (int c = 1; c <= 6; c++) tds.Columns.Add("Column" + c);
            tds.Rows.Add("Summary", "", "", "", "", "");
            tds.Rows.Add("GSTIN of Deductee", "Name", "Amount paid", "Integrated Tax", "Central Tax", "State/UT Tax");
            tds.Rows.Add("", "", "", "", "", "");
            tds.Rows.Add("07AAACC9999D1Z1", "Deductee", "250000", "0", "2500", "2500");
            var gstr7 = new GstReporting.GSTR7Import.Import { Contant_ds = tdsBook, _impt = "GST" };
            typeof(GstReporting.GSTR7Import.Import).GetMethod("checkRecord", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(gstr7, new object[] { 0, 0 });

            DataRow row = Assert.Single(tdsBook.Tables["TDS"].Select());
            Assert.Equal("07AAACC9999D1Z1", row["ctin"].ToString());
            Assert.Equal("250000", row["amt"].ToString());

            DataSet tcsBook = new DataSet();
            DataTable tcs = tcsBook.Tables.Add("3 TCS");
            for (int c = 1; c <= 10; c++) tcs.Columns.Add("Column" + c);
            for (int r = 0; r < 4; r++) tcs.Rows.Add("Heading " + r, "", "", "", "", "", "", "", "", "");
            var gstr8 = new GstReporting.GSTR8Import.Import { Contant_ds = tcsBook, _impt = "GST" };
            typeof(GstReporting.GSTR8Import.Import).GetMethod("checkRecord", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(gstr8, new object[] { 0, 0 });

            Assert.Equal("ctin", tcsBook.Tables["TCS"].Columns[0].ColumnName);
            Assert.Empty(tcsBook.Tables["TCS"].Select());
            Assert.Empty(tcsBook.Tables["TCSA"].Select());
        }

        /// <summary>
        /// Sales report import (impexp.aspx, a "sales Report" sheet without "Event Sub Type"):
        /// a row with Cgst 90 and Scgst 90 on a taxable value of 1000 is rated 9% CGST and 9%
        /// SGST. The staging that follows needs a signed-in session and the database, so only the
        /// rated rows are read.
        /// </summary>
        [Fact]
        public void SalesReportImportRatesCgstFromItsOwnAmount()
        {
            DataSet dst = new DataSet();
            DataTable sheet = dst.Tables.Add("sales Report");
            foreach (string c in new[] { "Invoice Number", "Invoice Date", "State", "Customer Name", "Product Name", "Taxable Value", "Igst", "Scgst", "Cgst" }) sheet.Columns.Add(c);
            sheet.Rows.Add("S/001", "05/04/2024", "Maharashtra", "Asha", "Soap", "1000", "0", "90", "90");
            var imp = (XLimportEcom.ClsXLimportEcom)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(XLimportEcom.ClsXLimportEcom));
            imp.Codeno = "101"; imp.FinYear = 2024; imp.Period = "4"; imp.supplyType = "out";
            GstReportingTests.InRequest(() => { Assert.ThrowsAny<Exception>(() => imp.importsalesReportXLData(dst, -1, 0)); return ""; });

            Assert.Equal("9.00", imp.dtsale.Rows[0]["CGST_Rate"].ToString());
            Assert.Equal("9.00", imp.dtsale.Rows[0]["SGST_Rate"].ToString());
        }

        /// <summary>
        /// An e-commerce importer as its page leaves it, built without its constructor (which
        /// reads units.json through the web context): its own tables empty, its texts "", and
        /// the database of soft id 16 and year 2031 named, so that an import runs up to its
        /// first database step.
        /// </summary>
        private static T EcomImporter<T>()
        {
            var names = (System.Collections.Concurrent.ConcurrentDictionary<string, string>)typeof(EvraNia.Function.Function)
                .GetField("dbNames", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            names["16_2031"] = "GstTests";
            var imp = (T)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T));
            foreach (var f in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
            {
                if (f.FieldType == typeof(DataTable)) f.SetValue(imp, new DataTable());
                else if (f.FieldType == typeof(string)) f.SetValue(imp, "");
                else if (f.FieldType == typeof(XLimportEcom.ecom_common)) f.SetValue(imp, new XLimportEcom.ecom_common());
            }
            return imp;
        }

        /// <summary>
        /// ClearTax CSV import (impexp.aspx) of an invoice file and a note file, as the page
        /// splits them into lines, up to its first database step; gives the invoice and note
        /// tables it built.
        /// </summary>
        private static XLimportEcom.ClsXLimportEcom ClearTaxImport(string[] invoices, string[] notes)
        {
            var imp = EcomImporter<XLimportEcom.ClsXLimportEcom>();
            imp.Codeno = "101"; imp.FinYear = 2031; imp.Period = "4"; imp.supplyType = "out";
            Exception e = Assert.ThrowsAny<Exception>(() => imp.importClearTax_CSV(invoices, notes));
            Assert.IsNotType<IndexOutOfRangeException>(e);
            return imp;
        }

        private const string ClearTaxHead = "\"Invoice Date\",\"Invoice Number\",\"Customer Billing GSTIN\",\"Customer Billing Name\",\"Item Taxable Value\",\"CGST Rate\",\"CGST Amount\",\"SGST Rate\",\"SGST Amount\",\"IGST Rate\",\"IGST Amount\",\"CESS Amount\"";
        private const string ClearTaxNoteHead = "\"Credit/Debit Note Number\",\"Invoice Number\",\"Item Taxable Value\",\"CGST Rate\",\"CGST Amount\",\"SGST Rate\",\"SGST Amount\",\"IGST Rate\",\"IGST Amount\",\"CESS Amount\"";

        /// <summary>ClearTax CSV import: an empty IGST rate of an invoice or a note is rated 0.</summary>
        [Fact]
        public void ClearTaxCsvEmptyRateIsZero()
        {
            var imp = ClearTaxImport(
                new[] { ClearTaxHead, "\"05/04/2031\",\"INV-1\",\"27AAACB1234C1Z5\",\"Asha\",\"1000\",\"9\",\"90\",\"9\",\"90\",\"\",\"0\",\"0\"" },
                new[] { ClearTaxNoteHead, "\"CN-1\",\"INV-1\",\"100\",\"9\",\"9\",\"9\",\"9\",\"\",\"0\",\"0\"" });

            Assert.Equal("0", imp.dtsale.Rows[0]["IGST_Rate"].ToString());
            Assert.Equal("0", imp.dtcr.Rows[0]["IGST_Rate"].ToString());
        }

        /// <summary>
        /// ClearTax CSV import: a quoted header holding commas ("Type of Import (Goods, Services,
        /// SEZ)") is one column, so the values after it stay under their own headers.
        /// </summary>
        [Fact]
        public void ClearTaxCsvQuotedHeaderWithCommasIsOneColumn()
        {
            string head = "\"Invoice Number\",\"Type of Import (Goods, Services, SEZ)\",\"Item Taxable Value\",\"CGST Amount\",\"SGST Amount\",\"IGST Amount\",\"CESS Amount\"";
            string noteHead = "\"Credit/Debit Note Number\",\"Type of Import (Goods, Services, SEZ)\",\"Item Taxable Value\",\"CGST Amount\",\"SGST Amount\",\"IGST Amount\",\"CESS Amount\"";
            var imp = ClearTaxImport(
                new[] { head, "\"INV-1\",\"Goods\",\"1000\",\"90\",\"90\",\"0\",\"0\"" },
                new[] { noteHead, "\"CN-1\",\"Goods\",\"100\",\"9\",\"9\",\"0\",\"0\"" });

            Assert.Equal("Goods", imp.dtsale.Rows[0]["BillDes"].ToString());
            Assert.Equal("1180", imp.dtsale.Rows[0]["InvValue"].ToString());
            Assert.Equal("118", imp.dtcr.Rows[0]["InvValue"].ToString());
        }

        /// <summary>
        /// ClearTax CSV import: an invoice or note row that leaves out its trailing empty fields
        /// (IGST rate, IGST and cess amounts) is taken, its missing rate as 0.
        /// </summary>
        [Fact]
        public void ClearTaxCsvRowWithoutItsTrailingFieldsIsTaken()
        {
            var imp = ClearTaxImport(
                new[] { ClearTaxHead, "\"05/04/2031\",\"INV-1\",\"27AAACB1234C1Z5\",\"Asha\",\"1000\",\"9\",\"90\",\"9\",\"90\"" },
                new[] { ClearTaxNoteHead, "\"CN-1\",\"INV-1\",\"100\",\"9\",\"9\",\"9\",\"9\"" });

            Assert.Equal("1180", Assert.Single(imp.dtsale.Select())["InvValue"].ToString());
            Assert.Equal("0", imp.dtsale.Rows[0]["IGST_Rate"].ToString());
            Assert.Equal("118", Assert.Single(imp.dtcr.Select())["InvValue"].ToString());
        }

        /// <summary>
        /// Amazon tax report import (impexp.aspx): a sale of 590 (500 taxable, IGST 90) and a
        /// refund of -118 (-100 taxable, IGST -18) make a summary total of 472 (400, IGST 72):
        /// the refund, kept as an unsigned credit note, comes off the sales. The import is run
        /// in a request with a session up to the summary's log folder, which a bare request
        /// context cannot map.
        /// </summary>
        [Fact]
        public void AmazonImportSummaryTakesRefundsOffTheSales()
        {
            var imp = EcomImporter<XLimportEcom.EcomImport>();
            imp.Codeno = "101"; imp.FinYear = 2031; imp.Period = "4"; imp.supplyType = "out";
            var summary = (DataTable)typeof(XLimportEcom.EcomImport).GetField("dtSummary", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(imp);
            foreach (string c in new[] { "InvValue", "InvTaxValue", "IGST_Amt", "CGST_Amt", "SGST_Amt", "Cess_Amt" }) summary.Columns.Add(c, typeof(decimal));
            string[] lines =
            {
                "Seller Gstin\",\"Invoice Number\",\"Invoice Date\",\"Transaction Type\",\"Order Id\",\"Invoice Amount\",\"Principal Amount Basis\",\"Igst Tax\",\"Cgst Tax\",\"Sgst Tax\",\"Compensatory Cess Tax\",\"Tax Exclusive Gross",
                "27AAACB1234C1Z5\",\"S-1\",\"05/04/2031\",\"Shipment\",\"O-1\",\"590\",\"500\",\"90\",\"0\",\"0\",\"0\",\"500",
                "27AAACB1234C1Z5\",\"S-1\",\"10/04/2031\",\"Refund\",\"O-1\",\"-118\",\"-100\",\"-18\",\"0\",\"0\",\"0\",\"-100",
            };

            InRequestWithSession(() => Assert.ThrowsAny<Exception>(() => imp.importAmazondata(lines)));

            Assert.Equal(472m, (decimal)summary.Rows[0]["InvValue"]);
            Assert.Equal(400m, (decimal)summary.Rows[0]["InvTaxValue"]);
            Assert.Equal(72m, (decimal)summary.Rows[0]["IGST_Amt"]);
        }

        // A bare request context (no application) with an empty session, as the importers read
        // the soft id from it. Mono's web configuration, which System.Web puts in place, fails
        // to read appSettings (the database names) in a request without an application, so the
        // program's own configuration is put back for the run.
        private static void InRequestWithSession(Action run)
        {
            System.Reflection.Assembly web = Type.GetType("System.Web.HttpContext, System.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true).Assembly;
            Type context = web.GetType("System.Web.HttpContext");
            object ctx = Activator.CreateInstance(context, Activator.CreateInstance(web.GetType("System.Web.HttpRequest"), "", "http://localhost/", ""),
                Activator.CreateInstance(web.GetType("System.Web.HttpResponse"), TextWriter.Null));
            System.Reflection.FieldInfo config = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            object webConfig = config.GetValue(null);
            config.SetValue(null, Activator.CreateInstance(typeof(System.Configuration.ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            object session = Activator.CreateInstance(web.GetType("System.Web.SessionState.HttpSessionStateContainer"), "test",
                Activator.CreateInstance(web.GetType("System.Web.SessionState.SessionStateItemCollection")), Activator.CreateInstance(web.GetType("System.Web.HttpStaticObjectsCollection")),
                20, true, Enum.ToObject(web.GetType("System.Web.HttpCookieMode"), 1), Enum.ToObject(web.GetType("System.Web.SessionState.SessionStateMode"), 1), false);
            web.GetType("System.Web.SessionState.SessionStateUtility").GetMethod("AddHttpSessionStateToContext").Invoke(null, new[] { ctx, session });
            System.Reflection.PropertyInfo current = context.GetProperty("Current");
            current.SetValue(null, ctx);
            try { run(); }
            finally { current.SetValue(null, null); config.SetValue(null, webConfig); }
        }
    }
}
