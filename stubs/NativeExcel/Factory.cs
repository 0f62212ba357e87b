// Stand-in for the NativeExcel library: Factory, the entry point that creates a new workbook or
// opens one from a file or stream (.xls, .xlsx, or comma-separated text), through NPOI.
// Not static: the pages that load it as NativeExcel2.d__ make an instance of it
// (FormatterServices.GetUninitializedObject) to call its members by reflection.
using System.IO;

namespace NativeExcel
{
    public class Factory
    {
        /// <summary>A new, empty workbook (no sheets; callers add them with Worksheets.Add()).</summary>
        public static IWorkbook CreateWorkbook()
        {
            return new Workbook(new NPOI.HSSF.UserModel.HSSFWorkbook(), true);
        }

        public static IWorkbook OpenWorkbook(string file)
        {
            return new Workbook(Workbook.Load(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file)), false);
        }

        public static IWorkbook OpenWorkbook(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            return new Workbook(Workbook.Load(copy.ToArray(), "Sheet1"), false);
        }
    }
}
