using System.Data;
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
    }
}
