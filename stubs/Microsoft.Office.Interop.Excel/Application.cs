// Plain stand-in for Microsoft Excel (a host program, not to be had here): the class that
// Interaction.CreateObject("Excel.Application") finds by its ProgId under Mono, with the
// members ImportExportLibrary calls late-bound. It keeps the open workbook in NativeExcel
// (so NPOI), so the cells written through it are really saved to the file.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ProgId("Excel.Application")]
    public class Application
    {
        internal NativeExcel.IWorkbook Book;
        internal string FileName;
        internal int ActiveRow = 1, ActiveColumn = 1;
        private readonly Workbooks workbooks;
        private readonly Workbook activeWorkbook;

        public Application()
        {
            workbooks = new Workbooks(this);
            activeWorkbook = new Workbook(this);
        }

        public Workbooks Workbooks { get { return workbooks; } }

        public Workbook ActiveWorkbook { get { return Book == null ? null : activeWorkbook; } }

        /// <summary>Sheet by number (from 1) or name.</summary>
        public Worksheet Worksheets(object index)
        {
            NativeExcel.IWorksheet sheet = index is string ? Book.Worksheets[(string)index] : Book.Worksheets[Convert.ToInt32(index)];
            if (sheet == null) throw new COMException("Invalid index.");
            return new Worksheet(this, sheet);
        }

        public Worksheet Sheets(object index)
        {
            return Worksheets(index);
        }

        public Range ActiveCell
        {
            get { return new Range(this, Book.ActiveSheet, ActiveRow, ActiveColumn); }
        }

        /// <summary>A cell of the active sheet given as "A1" or "A1:A1" (its first cell).</summary>
        public Range Range(string address)
        {
            NativeExcel.IRange cell = Book.ActiveSheet.Cells[address.Split(':')[0]];
            return new Range(this, Book.ActiveSheet, cell.Row, cell.Column);
        }

        public void Quit()
        {
            Book = null;
            FileName = null;
        }
    }

    public class Workbooks
    {
        private readonly Application app;

        internal Workbooks(Application app)
        {
            this.app = app;
        }

        public Workbook Open(string fileName)
        {
            app.Book = NativeExcel.Factory.OpenWorkbook(fileName);
            app.FileName = fileName;
            app.ActiveRow = app.ActiveColumn = 1;
            return app.ActiveWorkbook;
        }

        public void Close()
        {
            app.Book = null;
            app.FileName = null;
        }
    }

    public class Workbook
    {
        private readonly Application app;

        internal Workbook(Application app)
        {
            this.app = app;
        }

        public void Close()
        {
            Close(false);
        }

        /// <summary>Close(true) saves the workbook over its file first.</summary>
        public void Close(bool saveChanges)
        {
            if (saveChanges && app.Book != null) app.Book.SaveAs(app.FileName);
            app.Book = null;
        }
    }

    public class Worksheet
    {
        private readonly Application app;
        private readonly NativeExcel.IWorksheet sheet;

        internal Worksheet(Application app, NativeExcel.IWorksheet sheet)
        {
            this.app = app;
            this.sheet = sheet;
        }

        public string Name
        {
            get { return sheet.Name; }
            set { sheet.Name = value; }
        }

        /// <summary>Cells(row, column) gives the cell; assigning to it sets the cell's value.</summary>
        [System.Runtime.CompilerServices.IndexerName("Cells")]
        public object this[object row, object column]
        {
            get { return new Range(app, sheet, Convert.ToInt32(row), Convert.ToInt32(column)); }
            set { sheet.Cells[Convert.ToInt32(row), Convert.ToInt32(column)].Value = value is Range ? ((Range)value).Value : value; }
        }

        public Range Columns(object index)
        {
            return new Range(app, sheet, 1, Convert.ToInt32(index), true);
        }

        public void Select()
        {
            sheet.Activate();
            app.ActiveRow = app.ActiveColumn = 1;
        }
    }

    public class Range
    {
        private readonly Application app;
        private readonly NativeExcel.IWorksheet sheet;
        private readonly int row, column;
        private readonly bool entireColumn;

        internal Range(Application app, NativeExcel.IWorksheet sheet, int row, int column, bool entireColumn = false)
        {
            this.app = app;
            this.sheet = sheet;
            this.row = row;
            this.column = column;
            this.entireColumn = entireColumn;
        }

        private NativeExcel.IRange Target
        {
            get { return entireColumn ? sheet.Cells[1, column].EntireColumn : sheet.Cells[row, column]; }
        }

        public int Row { get { return row; } }

        public int Column { get { return column; } }

        public object Value
        {
            get { return Target.Value; }
            set { Target.Value = value; }
        }

        /// <summary>The cell as shown: its value as text ("" when empty).</summary>
        public string Text
        {
            get
            {
                object value = Target.Value;
                return value == null ? "" : Convert.ToString(value);
            }
        }

        public string NumberFormat
        {
            get { return Target.NumberFormat; }
            set { Target.NumberFormat = value; }
        }

        public bool Hidden
        {
            get { return Target.Hidden; }
            set { Target.Hidden = value; }
        }

        /// <summary>SpecialCells(11), xlCellTypeLastCell: the last used cell of the sheet.</summary>
        public Range SpecialCells(int type)
        {
            NativeExcel.IRange used = sheet.UsedRange;
            return new Range(app, sheet, used.Row + used.Rows.Count - 1, used.Column + used.Columns.Count - 1);
        }

        public void Select()
        {
            sheet.Activate();
            app.ActiveRow = row;
            app.ActiveColumn = column;
        }
    }
}
