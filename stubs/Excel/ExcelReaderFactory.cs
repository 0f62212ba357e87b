// Stand-in for ExcelDataReader 2 (namespace Excel, not served): ExcelReaderFactory, handing on
// to ExcelDataReader 3.6.0, which reads .xlsx (Open XML) and .xls (binary) workbooks.
using System.IO;

namespace Excel
{
    public static class ExcelReaderFactory
    {
        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
        {
            return new ExcelDataReader(global::ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
        }

        public static IExcelDataReader CreateBinaryReader(Stream fileStream)
        {
            return new ExcelDataReader(global::ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(fileStream));
        }
    }
}
