using System;
using System.Data;
using System.IO;
using System.Linq;
using ImportExportLibrary;
using Xunit;

namespace Tests
{
    /// <summary>ExcelLib's jobs, on workbooks the tests make under the test's own folder.</summary>
    public class ImportExportLibraryTests
    {
        private static string NewFile(string name)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel-tests");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, Guid.NewGuid().ToString("N") + "-" + name);
            return file;
        }

        /// <summary>A template with one sheet "Data" whose row 1 holds a title.</summary>
        private static string MakeTemplate(string name)
        {
            string file = NewFile(name);
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            book.Worksheets.Add().Name = "Data";
            book.Worksheets[1].Cells[1, 1].Value = "Title";
            book.SaveAs(file);
            return file;
        }

        private static DataTable Invoices()
        {
            DataTable table = new DataTable("Invoices");
            table.Columns.Add("GSTIN");
            table.Columns.Add("Value", typeof(decimal));
            table.Rows.Add("27AAACB1234C1Z5", 1500.5m);
            table.Rows.Add("07AAACC9999D1Z1", 200m);
            return table;
        }

        [Fact]
        public void FillTableInExcel_WritesRowsBelowRowFrom_AndFillExcelInTableReadsThemBack()
        {
            string file = MakeTemplate("fill.xls");
            ExcelLib lib = new ExcelLib();

            lib.FillTableInExcel(file, Invoices(), (short)1, 1, (short)0);
            DataTable read = lib.FillExcelInTable(file, "Data", true);

            Assert.Null(lib.ErrMessage);
            Assert.Equal(3, read.Rows.Count);
            Assert.Equal("Title", read.Rows[0][0]);
            Assert.Equal("27AAACB1234C1Z5", read.Rows[1][0]);
            Assert.Equal("1500.5", read.Rows[1][1]);
            Assert.Equal("07AAACC9999D1Z1", read.Rows[2][0]);
        }

        [Fact]
        public void FillExcelInDs_ReadsEverySheetOfAnXlsxStream_WithHeadersAndNoBlankRows()
        {
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            NativeExcel.IWorksheet b2b = book.Worksheets.Add();
            b2b.Name = "b2b";
            b2b.Cells["A1"].Value = "GSTIN";
            b2b.Cells["B1"].Value = "Value";
            b2b.Cells["A2"].Value = "27AAACB1234C1Z5";
            b2b.Cells["B2"].Value = 10;
            b2b.Cells["A4"].Value = "07AAACC9999D1Z1";
            book.Worksheets.Add().Name = "hsn";
            book.Worksheets[2].Cells["A1"].Value = "HSN";
            book.Worksheets[2].Cells["A2"].Value = "1001";
            MemoryStream stream = new MemoryStream();
            book.SaveAs(stream, NativeExcel.XlFileFormat.xlOpenXMLWorkbook);
            stream.Position = 0;

            DataSet ds = new ExcelLib().FillExcelInDs(stream);

            Assert.Equal(2, ds.Tables.Count);
            Assert.Equal("b2b", ds.Tables[0].TableName);
            Assert.Equal("GSTIN", ds.Tables[0].Columns[0].ColumnName);
            Assert.Equal(2, ds.Tables[0].Rows.Count);
            Assert.Equal("07AAACC9999D1Z1", ds.Tables[0].Rows[1]["GSTIN"]);
            Assert.Equal("1001", ds.Tables[1].Rows[0]["HSN"]);
        }

        [Fact]
        public void GetDataFromExcel2007_ReadsAnXlsxFileThroughTheReader()
        {
            string file = NewFile("read.xlsx");
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            book.Worksheets.Add().Name = "Sheet1";
            book.Worksheets[1].Cells[1, 1].Value = "GSTIN";
            book.Worksheets[1].Cells[2, 1].Value = "27AAACB1234C1Z5";
            book.Worksheets[1].Cells[2, 2].Value = 42.5;
            book.SaveAs(file, NativeExcel.XlFileFormat.xlOpenXMLWorkbook);

            DataSet ds = new ExcelLib().GetDataFromExcel2007(file);

            Assert.Equal("Sheet1", ds.Tables[0].TableName);
            Assert.Equal("GSTIN", ds.Tables[0].Rows[0][0]);
            Assert.Equal("27AAACB1234C1Z5", ds.Tables[0].Rows[1][0]);
            Assert.Equal(42.5, ds.Tables[0].Rows[1][1]);
        }

        [Fact]
        public void FillTableInExcel_ThroughExcelApplication_SavesTheRowsIntoTheFile()
        {
            string file = MakeTemplate("com.xls");
            ExcelLib lib = new ExcelLib();

            lib.FillTableInExcel(file, Invoices(), (short)1, (short)1);
            DataTable read = lib.FillExcelInTable(file, "Data", true);

            Assert.Null(lib.ErrMessage);
            Assert.Equal(3, read.Rows.Count);
            Assert.Equal("27AAACB1234C1Z5", read.Rows[1][0]);
            Assert.Equal("200", read.Rows[2][1]);
        }

        // The data set and data row fills through Excel save the written rows into the file.
        [Fact]
        public void FillDsInExcel_AndFillDataRowInExcel_SaveTheRowsIntoTheFile()
        {
            string dsFile = MakeTemplate("ds.xls");
            string rowFile = MakeTemplate("rows.xls");
            DataSet ds = new DataSet();
            ds.Tables.Add(Invoices());
            ExcelLib lib = new ExcelLib();

            lib.FillDsInExcel(dsFile, ds, (short)1);
            lib.FillDataRowInExcel(rowFile, Invoices().Select(), (short)1);

            Assert.Null(lib.ErrMessage);
            Assert.Equal("07AAACC9999D1Z1", lib.FillExcelInTable(dsFile, "Data", true).Rows[2][0]);
            Assert.Equal("07AAACC9999D1Z1", lib.FillExcelInTable(rowFile, "Data", true).Rows[2][0]);
        }

        [Fact]
        public void FillExcelInTable_TakesHeadersFromTheFirstRow_SkipsRowFromLessOneRows_AndDropsBlankRows()
        {
            string file = NewFile("upload.xls");
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            NativeExcel.IWorksheet sheet = book.Worksheets.Add();
            sheet.Cells["A1"].Value = "GSTIN";
            sheet.Cells["B1"].Value = "Value";
            sheet.Cells["A2"].Value = "(example row)";
            sheet.Cells["A3"].Value = "27AAACB1234C1Z5";
            sheet.Cells["B3"].Value = 100;
            sheet.Cells["A5"].Value = "07AAACC9999D1Z1";
            book.SaveAs(file);

            DataTable table = new ExcelLib().FillExcelInTable(file, (short)1, (short)2);

            Assert.Equal(new[] { "27AAACB1234C1Z5", "07AAACC9999D1Z1" }, new[] { table.Rows[0]["GSTIN"], table.Rows[1]["GSTIN"] });
            Assert.Equal("100", table.Rows[0]["Value"]);
            Assert.Equal(2, table.Rows.Count);
        }

        [Fact]
        public void FillExcelInTable_FromAStream_ReadsTheGivenBlockWithoutHeaders()
        {
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            NativeExcel.IWorksheet sheet = book.Worksheets.Add();
            sheet.Name = "GSTIN";
            sheet.Cells[1, 1].Value = "GSTIN";
            sheet.Cells[2, 1].Value = "27AAACB1234C1Z5";
            sheet.Cells[2, 2].Value = "Maharashtra";
            sheet.Cells[2, 4].Value = "outside the block";
            MemoryStream stream = new MemoryStream();
            book.SaveAs(stream);
            stream.Position = 0;

            ExcelLib lib = new ExcelLib();
            DataTable table = lib.FillExcelInTable(stream, "GSTIN", 2, 1, 10, 3, true);
            Assert.Null(lib.ErrException);

            Assert.Equal("GSTIN", table.TableName);
            Assert.Equal(3, table.Columns.Count);
            Assert.Single(table.Rows.Cast<DataRow>());
            Assert.Equal("Maharashtra", table.Rows[0][1]);
        }

        [Fact]
        public void FillExcelInDs_OfAFile_DropsTheTwoTopRowsAndBlankRowsOfSheetsOneAndTwo()
        {
            string file = NewFile("return.xls");
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            for (int n = 1; n <= 2; n++)
            {
                NativeExcel.IWorksheet sheet = book.Worksheets.Add();
                sheet.Cells["A1"].Value = "GSTIN";
                sheet.Cells["A2"].Value = "Summary";
                sheet.Cells["A3"].Value = "Help text";
                sheet.Cells["A4"].Value = "27AAACB1234C1Z5";
                sheet.Cells["A6"].Value = "07AAACC9999D1Z" + n;
            }
            book.SaveAs(file);

            DataSet ds = new ExcelLib().FillExcelInDs(file);

            Assert.Equal(new object[] { "27AAACB1234C1Z5", "07AAACC9999D1Z1" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["GSTIN"]).ToArray());
            Assert.Equal(new object[] { "27AAACB1234C1Z5", "07AAACC9999D1Z2" }, ds.Tables[1].Rows.Cast<DataRow>().Select(r => r["GSTIN"]).ToArray());
        }

        [Fact]
        public void FillExcelInDs_OfTheFirstSheets_WithBlankRowTrim_DropsTheBlankRowsOfTheLastSheetRead()
        {
            string file = NewFile("sheets.xls");
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            for (int n = 1; n <= 2; n++)
            {
                NativeExcel.IWorksheet sheet = book.Worksheets.Add();
                sheet.Name = "Sheet" + n;
                sheet.Cells["A1"].Value = "27AAACB1234C1Z5";
                sheet.Cells["A3"].Value = "07AAACC9999D1Z" + n;
            }
            book.SaveAs(file);
            ExcelLib lib = new ExcelLib();

            DataSet ds = lib.FillExcelInDs(file, 2, true);

            Assert.Null(lib.ErrMessage);
            Assert.Equal(new object[] { "27AAACB1234C1Z5", "07AAACC9999D1Z2" }, ds.Tables[1].Rows.Cast<DataRow>().Select(r => r[0]).ToArray());
        }

        [Fact]
        public void FillExcelInDs_OfAMissingFile_GivesNullAndTheMessage()
        {
            ExcelLib lib = new ExcelLib();

            DataSet ds = lib.FillExcelInDs(NewFile("missing.xls"));

            Assert.Null(ds);
            Assert.IsType<FileNotFoundException>(lib.ErrException);
            Assert.NotNull(lib.ErrMessage);
        }

        // HideExcelColumn with one column number hides that column in the saved file.
        [Fact]
        public void HideExcelColumn_OfOneColumn_HidesThatColumnInTheFile()
        {
            string file = MakeTemplate("hide.xls");
            ExcelLib lib = new ExcelLib();

            Assert.True(lib.HideExcelColumn(file, (short)1, (short)2));

            NativeExcel.IWorksheet sheet = NativeExcel.Factory.OpenWorkbook(file).Worksheets[1];
            Assert.True(sheet.Cells[1, 2].EntireColumn.Hidden);
            Assert.False(sheet.Cells[1, 4].EntireColumn.Hidden);
        }
    }
}
