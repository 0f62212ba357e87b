// Stand-in for the NativeExcel library: the interfaces its callers use (workbook, sheets,
// ranges, fonts, fills, borders), implemented over NPOI in Workbook.cs and Range.cs.
using System.Data;
using System.Drawing;
using System.IO;

namespace NativeExcel
{
    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
        IWorksheet ActiveSheet { get; }
        void Open(string file);
        void SaveAs(string file);
        void SaveAs(string file, XlFileFormat format);
        void SaveAs(Stream stream);
        void SaveAs(Stream stream, XlFileFormat format);
    }

    public interface IWorksheets
    {
        int Count { get; }
        IWorksheet this[int index] { get; }
        IWorksheet this[string name] { get; }
        IWorksheet Add();
    }

    public interface IWorksheet
    {
        string Name { get; set; }
        IRange Cells { get; }
        IRange Range { get; }
        IRange UsedRange { get; }
        IRange Selection { get; }
        XlSheetVisibility Visible { get; set; }
        double SplitRow { get; set; }
        double SplitColumn { get; set; }
        bool FreezePanes { get; set; }
        void Activate();
        void Select();
        void Protect(string password);
        void Unprotect(string password);
        void SaveAs(string file, XlFileFormat format);
    }

    public interface IRange
    {
        IRange this[int index] { get; }
        IRange this[int row, int col] { get; }
        IRange this[int row1, int col1, int row2, int col2] { get; }
        IRange this[string address] { get; }
        IRange this[string cell1, string cell2] { get; }
        object Value { get; set; }
        string Formula { get; set; }
        string NumberFormat { get; set; }
        double ColumnWidth { get; set; }
        double RowHeight { get; set; }
        IFont Font { get; }
        IInterior Interior { get; }
        IBorders Borders { get; }
        XlHAlign HorizontalAlignment { get; set; }
        XlVAlign VerticalAlignment { get; set; }
        bool WrapText { get; set; }
        bool Locked { get; set; }
        bool Hidden { get; set; }
        IRange EntireRow { get; }
        IRange EntireColumn { get; }
        IRange Rows { get; }
        IRange Columns { get; }
        int Row { get; }
        int Column { get; }
        int Count { get; }
        void Merge();
        void Autofit();
        void Select();
        void Insert(XlInsertShiftDirection shift);
        void Delete();
        void Delete(XlDeleteShiftDirection shift);
        DataTable GetDataTable(bool firstRowIsHeader, bool formattedText);
        void SetDataTable(DataTable table, bool withHeader);
    }

    public interface IFont
    {
        string Name { get; set; }
        double Size { get; set; }
        bool Bold { get; set; }
        bool Italic { get; set; }
        XlUnderlineStyle Underline { get; set; }
        Color Color { get; set; }
    }

    public interface IInterior
    {
        Color Color { get; set; }
        XlPattern Pattern { get; set; }
        int PatternColorIndex { get; set; }
    }

    public interface IBorder
    {
        XlLineStyle LineStyle { get; set; }
        XlBorderWeight Weight { get; set; }
        Color Color { get; set; }
    }

    public interface IBorders : IBorder
    {
        IBorder this[XlBordersIndex index] { get; }
    }
}
