using System.Reflection;
using Xunit;

namespace Tests
{
    public class BrineVikServiceTests
    {
        // GSTR-1 mismatch workbook (b2cs/nil/at): an amount cell gets the amount format, a lone "-"
        // shows as an empty cell and other text stays as written.
        [Fact]
        public void MismatchWorkbookAmountCells()
        {
            var page = new BrineVik_GSTR1_excelFile3();
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            book.Worksheets.Add();
            MethodInfo print = typeof(BrineVik_GSTR1_excelFile3).GetMethod("print_excelValueMultiplesheet", BindingFlags.Instance | BindingFlags.NonPublic);
            print.Invoke(page, new object[] { book, "B2", "1250.5", 1, false, 1 });
            print.Invoke(page, new object[] { book, "C2", "-", 1, false, 1 });
            print.Invoke(page, new object[] { book, "D2", "Pending", 1, true, 1 });
            NativeExcel.IWorksheet sheet = book.Worksheets[1];
            Assert.Equal(1250.5m, System.Convert.ToDecimal(sheet.Cells["B2"].Value));
            Assert.Equal("#,##0.00", sheet.Cells["B2"].NumberFormat);
            Assert.Equal("", System.Convert.ToString(sheet.Cells["C2"].Value));
            Assert.Equal("Pending", sheet.Cells["D2"].Value);
            Assert.True(sheet.Cells["D2"].Font.Bold);
        }

        // GSTR-9C save JSON of the 2020-21 layout: amounts never filled go out as 0, not 0.0.
        [Fact]
        public void Gstr9CNewLayoutZeroAmounts()
        {
            var page = new BrineVik_GSTR9C_ServicePageGstr9c();
            var save = new GSTRJson_Save9C_New.Save9CJson_new();
            save.gstr9cdata.audited_data.table5.turnovr = 1500.5;
            string json = (string)typeof(BrineVik_GSTR9C_ServicePageGstr9c).GetMethod("setformating_gstr9C_new")
                .Invoke(page, new object[] { Newtonsoft.Json.Linq.JObject.FromObject(save) });
            Assert.Contains("\"turnovr\":1500.5,", json);
            Assert.Contains("\"unbil_rev_beg\":0,", json);
            Assert.DoesNotContain(":0.0", json);
        }
    }
}
