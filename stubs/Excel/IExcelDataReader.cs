// Stand-in for ExcelDataReader 2 (namespace Excel, not served): the reader interface, with
// AsDataSet, which ExcelDataReader 3 moved to an add-on that no registry here serves.
using System.Data;

namespace Excel
{
    public interface IExcelDataReader : IDataReader
    {
        /// <summary>One table per sheet, named after the sheet; columns Column1..n of type
        /// object, or named from the first row when IsFirstRowAsColumnNames is set.</summary>
        DataSet AsDataSet();

        bool IsFirstRowAsColumnNames { get; set; }

        string Name { get; }
    }
}
