// Stand-in for the NativeExcel library: the workbook and its sheets, kept in an NPOI workbook
// (HSSF for .xls, XSSF for .xlsx) and written in the format SaveAs asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace NativeExcel
{
    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        internal NPOI.SS.UserModel.IWorkbook Book;
        private readonly Dictionary<int, Worksheet> sheets = new Dictionary<int, Worksheet>();
        private readonly Styles styles;

        internal Workbook(NPOI.SS.UserModel.IWorkbook book, bool fresh)
        {
            Book = book;
            styles = new Styles(this, fresh);
        }

        internal Styles Styles { get { return styles; } }

        internal bool IsXlsx { get { return Book is XSSFWorkbook; } }

        /// <summary>Reads .xls/.xlsx by their signature; anything else is read as comma-separated text.</summary>
        internal static NPOI.SS.UserModel.IWorkbook Load(byte[] data, string sheetName)
        {
            bool ole2 = data.Length >= 4 && data[0] == 0xD0 && data[1] == 0xCF && data[2] == 0x11 && data[3] == 0xE0;
            bool zip = data.Length >= 2 && data[0] == 0x50 && data[1] == 0x4B;
            if (ole2 || zip)
                return WorkbookFactory.Create(new MemoryStream(data));
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet(string.IsNullOrEmpty(sheetName) ? "Sheet1" : sheetName);
            int r = 0;
            using (StringReader reader = new StringReader(Encoding.UTF8.GetString(data).TrimStart('\uFEFF')))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    List<string> fields = Csv.Split(line);
                    IRow row = sheet.CreateRow(r++);
                    for (int c = 0; c < fields.Count; c++)
                    {
                        double d;
                        if (fields[c].Length > 0 && double.TryParse(fields[c], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                            row.CreateCell(c).SetCellValue(d);
                        else
                            row.CreateCell(c).SetCellValue(fields[c]);
                    }
                }
            }
            return book;
        }

        internal Worksheet Wrap(ISheet sheet)
        {
            if (sheet == null) return null;
            int index = Book.GetSheetIndex(sheet);
            Worksheet ws;
            if (!sheets.TryGetValue(index, out ws))
            {
                ws = new Worksheet(this, index);
                sheets[index] = ws;
            }
            return ws;
        }

        public IWorksheets Worksheets { get { return this; } }

        public IWorksheet ActiveSheet
        {
            get { return Book.NumberOfSheets == 0 ? null : Wrap(Book.GetSheetAt(Book.ActiveSheetIndex)); }
        }

        public void Open(string file)
        {
            Book = Load(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
            sheets.Clear();
            styles.Clear();
        }

        /// <summary>An .xls workbook written past its 65536 rows or 256 columns becomes an .xlsx
        /// one, as the callers save such big reports in that format.</summary>
        internal void UpgradeToXlsx()
        {
            if (IsXlsx) return;
            Book = ConvertTo(true);
            styles.Clear();
        }

        // IWorksheets

        public int Count { get { return Book.NumberOfSheets; } }

        /// <summary>Sheets are numbered from 1; a number out of range gives null.</summary>
        public IWorksheet this[int index]
        {
            get { return index >= 1 && index <= Book.NumberOfSheets ? Wrap(Book.GetSheetAt(index - 1)) : null; }
        }

        public IWorksheet this[string name]
        {
            get
            {
                for (int i = 0; i < Book.NumberOfSheets; i++)
                    if (string.Equals(Book.GetSheetName(i), name, StringComparison.OrdinalIgnoreCase))
                        return Wrap(Book.GetSheetAt(i));
                return null;
            }
        }

        public IWorksheet Add()
        {
            int n = Book.NumberOfSheets + 1;
            while (Book.GetSheet("Sheet" + n) != null) n++;
            return Wrap(Book.CreateSheet("Sheet" + n));
        }

        // Saving

        public void SaveAs(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".xlsx") SaveAs(file, XlFileFormat.xlOpenXMLWorkbook);
            else if (ext == ".xls") SaveAs(file, XlFileFormat.xlExcel8);
            else if (ext == ".csv") SaveAs(file, XlFileFormat.xlCSV);
            else if (ext == ".htm" || ext == ".html") SaveAs(file, XlFileFormat.xlHtml);
            else SaveAs(file, IsXlsx ? XlFileFormat.xlOpenXMLWorkbook : XlFileFormat.xlExcel8);
        }

        // Parameter names as the library's: a page finds this SaveAs by reflection by them.
        public void SaveAs(string Filename, XlFileFormat FileFormat)
        {
            MemoryStream data = new MemoryStream();
            SaveAs(data, FileFormat);
            File.WriteAllBytes(Filename, data.ToArray());
        }

        public void SaveAs(Stream stream)
        {
            SaveAs(stream, IsXlsx ? XlFileFormat.xlOpenXMLWorkbook : XlFileFormat.xlExcel8);
        }

        public void SaveAs(Stream stream, XlFileFormat format)
        {
            if (format == XlFileFormat.xlCSV || format == XlFileFormat.xlHtml)
            {
                Worksheet ws = (Worksheet)ActiveSheet;
                if (ws != null) ws.WriteText(stream, format);
                return;
            }
            bool xlsx = format == XlFileFormat.xlOpenXMLWorkbook;
            NPOI.SS.UserModel.IWorkbook target = xlsx == IsXlsx ? Book : ConvertTo(xlsx);
            for (int i = 0; i < target.NumberOfSheets; i++)
                target.GetSheetAt(i).ForceFormulaRecalculation = true;   // formulas written here have no cached result
            target.Write(stream, true);
            stream.Flush();
        }

        /// <summary>Copies the workbook into the other file format: values, formulas, styles,
        /// merges, column widths, row heights, hidden rows/columns, frozen panes.</summary>
        private NPOI.SS.UserModel.IWorkbook ConvertTo(bool xlsx)
        {
            Workbook target = new Workbook(xlsx ? (NPOI.SS.UserModel.IWorkbook)new XSSFWorkbook() : new HSSFWorkbook(), true);
            for (int i = 0; i < Book.NumberOfSheets; i++)
            {
                ISheet src = Book.GetSheetAt(i);
                ISheet dst = target.Book.CreateSheet(src.SheetName);
                int lastCol = 0;
                for (int r = src.FirstRowNum; r <= src.LastRowNum; r++)
                {
                    IRow sr = src.GetRow(r);
                    if (sr == null) continue;
                    IRow dr = dst.CreateRow(r);
                    if (sr.IsFormatted || sr.Height != src.DefaultRowHeight) dr.Height = sr.Height;
                    if (sr.ZeroHeight) dr.ZeroHeight = true;
                    if (sr.LastCellNum > lastCol) lastCol = sr.LastCellNum;
                    foreach (ICell sc in sr.Cells)
                    {
                        ICell dc = dr.CreateCell(sc.ColumnIndex);
                        dc.CellStyle = target.Styles.StyleFor(styles.SpecOf(sc.CellStyle));
                        switch (sc.CellType)
                        {
                            case CellType.Numeric: dc.SetCellValue(sc.NumericCellValue); break;
                            case CellType.String: dc.SetCellValue(sc.StringCellValue); break;
                            case CellType.Boolean: dc.SetCellValue(sc.BooleanCellValue); break;
                            case CellType.Formula:
                                try { dc.SetCellFormula(sc.CellFormula); }
                                catch (Exception) { dc.SetCellValue(Range.CellText(sc)); }
                                break;
                        }
                    }
                }
                for (int c = 0; c < lastCol; c++)
                {
                    dst.SetColumnWidth(c, src.GetColumnWidth(c));
                    if (src.IsColumnHidden(c)) dst.SetColumnHidden(c, true);
                }
                foreach (CellRangeAddress region in src.MergedRegions)
                    dst.AddMergedRegionUnsafe(region);
                PaneInformation pane = src.PaneInformation;
                if (pane != null && pane.IsFreezePane())
                    dst.CreateFreezePane(pane.VerticalSplitPosition, pane.HorizontalSplitPosition);
                if (Book.IsSheetHidden(i)) target.Book.SetSheetHidden(i, SheetState.Hidden);
            }
            if (Book.NumberOfSheets > 0)
                target.Book.SetActiveSheet(Book.ActiveSheetIndex);
            return target.Book;
        }
    }

    internal static class Csv
    {
        internal static List<string> Split(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else field.Append(ch);
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { fields.Add(field.ToString()); field.Length = 0; }
                else field.Append(ch);
            }
            fields.Add(field.ToString());
            return fields;
        }

        internal static string Quote(string text)
        {
            if (text.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0) return text;
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
