/*
 * Thin subclasses of the COfficeExt.Function spreadsheet types. Their constructors create empty
 * Sheets and Column lists so callers can add to them at once. The column constructors pass width,
 * name, field, data type and optional bold straight to the base.
 */
using COfficeExt.Function;

namespace GstHandler
{
    public class ExcelWork : COfficeExt.Function.ExcelWork
    {
    }
    public class ExSheetWithMultiTb : COfficeExt.Function.ExSheetWithMultiTb {
        public ExSheetWithMultiTb()
        {
            Sheets = new System.Collections.Generic.List<COfficeExt.Function.ExSheet>();
        }
    }
    public class ExSheet : COfficeExt.Function.ExSheet {
        public ExSheet()
        {
            Column = new System.Collections.Generic.List<COfficeExt.Function.ExSheetColumn>();
        }
    }

    public class ExSheetColumn : COfficeExt.Function.ExSheetColumn
    {
        public ExSheetColumn(double _Width, string _Name, string _field, string _datatype) : base(_Width, _Name, _field, _datatype)
        {

        }
        public ExSheetColumn(double _Width, string _Name, string _field, string _datatype, bool _bold) : base(_Width, _Name, _field, _datatype,_bold)
        {

        }
    }

}
