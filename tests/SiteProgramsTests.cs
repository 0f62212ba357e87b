using System;
using System.IO;
using Xunit;
using static Tests.BrineVikSite;

namespace Tests
{
    /// <summary>What the build places where the pages look for it: the signer the filing page
    /// sends, and the NativeExcel library the pages load as NativeExcel2.d__.</summary>
    public class SiteProgramsTests : IClassFixture<BrineVikSite>
    {
        readonly BrineVikSite site;
        public SiteProgramsTests(BrineVikSite site) { this.site = site; }

        // The filing page hands out the signer program (009) in base 64, as it is built.
        [Fact]
        public void SaveRef_GetGstSignTool_SendsTheSigner()
        {
            string body = Body(site.Get("/BrineVik/GSTApi/saveref.aspx?RqType=GETGSTSIGNTOOL"));
            byte[] signer = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GSTSigner.exe"));
            Assert.Equal(signer, Convert.FromBase64String(body));
        }

        // The online forms' Govt template import reads the uploaded sheet through NativeExcel2.d__
        // (header row, then 2 rows); asked for rows 2 to 4 of the sheet, it finds no third row.
        [Fact]
        public void OnlineFormsGovtTemplateImport_ReadsTheWorkbookThroughNativeExcel2()
        {
            NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
            NativeExcel.IWorksheet sheet = book.Worksheets.Add();
            sheet.Name = "Table 5";
            sheet.Cells[1, 1].Value = "GSTIN";
            sheet.Cells[2, 1].Value = "27AAACA1234A1Z5";
            sheet.Cells[3, 1].Value = "29AAACB1234B1Z5";
            var upload = new MemoryStream();
            book.SaveAs(upload, NativeExcel.XlFileFormat.xlOpenXMLWorkbook);

            Assert.Equal("{ \"status\":\"failed\", \"data\":\"There is no row at position 2.\"}", Body(site.PostForm("/BrineVik/OnLineForms_AjaxAllFormsGrid.aspx?RequestID=4", site.DemoSession(),
                new[] { "FormId", "11" }, new[] { "TemplateType", "Govt" }, new[] { "SheetNo", "Table 5" }, new[] { "RowStart", "2" }, new[] { "RowEnd", "4" },
                new[] { "SrNo", "1" }, new[] { "Id", "1" }, new[] { "PId", "4" }, new[] { "PTyp", "1" }, new[] { "SoftIdMap", "1" }, new[] { "ExcelColMap", "A" },
                new[] { "year", "2018" }, new[] { "CodeNo", "10000379" }, new object[] { "file", "govt-template.xlsx", upload.ToArray() })));
            File.Delete(Path.Combine(site.SiteDir, "BrineVik", "excelFiles", "govt-template.xlsx"));
            File.Delete(Path.Combine(site.SiteDir, "BrineVik", "logg.txt"));   // the page's own log
        }
    }
}
