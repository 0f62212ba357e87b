using PrideDorExt.Function;

namespace GstHandler
{
    public class ExcelWork : PrideDorExt.Function.ExcelWork
    {
    }
    public class ExSheetWithMultiTb : PrideDorExt.Function.ExSheetWithMultiTb {
        public ExSheetWithMultiTb()
        {
            Sheets = new System.Collections.Generic.List<PrideDorExt.Function.ExSheet>();
        }
    }
    public class ExSheet : PrideDorExt.Function.ExSheet {
        public ExSheet()
        {
            Column = new System.Collections.Generic.List<PrideDorExt.Function.ExSheetColumn>();
        }
    }

    public class ExSheetColumn : PrideDorExt.Function.ExSheetColumn
    {
        public ExSheetColumn(double _Width, string _Name, string _field, string _datatype) : base(_Width, _Name, _field, _datatype)
        {

        }
        public ExSheetColumn(double _Width, string _Name, string _field, string _datatype, bool _bold) : base(_Width, _Name, _field, _datatype,_bold)
        {

        }
    }

}
