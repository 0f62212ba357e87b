// Stand-in for the NativeExcel library: one worksheet, over an NPOI sheet.
using System.IO;
using System.Net;
using System.Text;
using NPOI.SS.UserModel;

namespace NativeExcel
{
    internal sealed class Worksheet : IWorksheet
    {
        internal readonly Workbook Owner;
        private readonly int index;
        private IRange selection;
        private double splitRow, splitColumn;
        private bool frozen;

        internal Worksheet(Workbook owner, int index)
        {
            Owner = owner;
            this.index = index;
        }

        internal ISheet Sheet { get { return Owner.Book.GetSheetAt(index); } }

        internal int MaxRow { get { return Owner.IsXlsx ? 1048576 : 65536; } }
        internal int MaxColumn { get { return Owner.IsXlsx ? 16384 : 256; } }

        /// <summary>1-based number of the last row holding a row record (0 when none).</summary>
        internal int LastRow { get { return Sheet.PhysicalNumberOfRows == 0 ? 0 : Sheet.LastRowNum + 1; } }

        internal int LastColumn
        {
            get
            {
                int last = 0;
                for (int r = Sheet.FirstRowNum; r <= Sheet.LastRowNum; r++)
                {
                    IRow row = Sheet.GetRow(r);
                    if (row != null && row.LastCellNum > last) last = row.LastCellNum;
                }
                return last;
            }
        }

        private int Index { get { return index; } }

        public string Name
        {
            get { return Sheet.SheetName; }
            set { Owner.Book.SetSheetName(Index, value); }
        }

        public IRange Cells { get { return new Range(this, 1, 1, MaxRow, MaxColumn); } }

        public IRange Range { get { return Cells; } }

        public IRange UsedRange
        {
            get
            {
                if (Sheet.PhysicalNumberOfRows == 0) return new Range(this, 1, 1, 1, 1);
                int firstCol = int.MaxValue, lastCol = 0;
                for (int r = Sheet.FirstRowNum; r <= Sheet.LastRowNum; r++)
                {
                    IRow row = Sheet.GetRow(r);
                    if (row == null || row.FirstCellNum < 0) continue;
                    if (row.FirstCellNum < firstCol) firstCol = row.FirstCellNum;
                    if (row.LastCellNum > lastCol) lastCol = row.LastCellNum;
                }
                if (lastCol == 0) firstCol = 0;
                return new Range(this, Sheet.FirstRowNum + 1, firstCol + 1, Sheet.LastRowNum + 1, System.Math.Max(lastCol, firstCol + 1));
            }
        }

        public IRange Selection
        {
            get { return selection ?? new Range(this, 1, 1, 1, 1); }
        }

        internal void SetSelection(Range range)
        {
            selection = range;
            Activate();
        }

        public XlSheetVisibility Visible
        {
            get
            {
                if (Owner.Book.IsSheetVeryHidden(Index)) return XlSheetVisibility.xlSheetVeryHidden;
                return Owner.Book.IsSheetHidden(Index) ? XlSheetVisibility.xlSheetHidden : XlSheetVisibility.xlSheetVisible;
            }
            set
            {
                SheetState state = value == XlSheetVisibility.xlSheetVisible ? SheetState.Visible
                    : value == XlSheetVisibility.xlSheetVeryHidden ? SheetState.VeryHidden : SheetState.Hidden;
                Owner.Book.SetSheetHidden(Index, state);
            }
        }

        public double SplitRow
        {
            get { return splitRow; }
            set { splitRow = value; ApplyPanes(); }
        }

        public double SplitColumn
        {
            get { return splitColumn; }
            set { splitColumn = value; ApplyPanes(); }
        }

        public bool FreezePanes
        {
            get { return frozen; }
            set { frozen = value; ApplyPanes(); }
        }

        private void ApplyPanes()
        {
            if (frozen && (splitRow > 0 || splitColumn > 0))
                Sheet.CreateFreezePane((int)splitColumn, (int)splitRow);
        }

        public void Activate()
        {
            Owner.Book.SetActiveSheet(Index);
        }

        public void Select()
        {
            Owner.Book.SetActiveSheet(Index);
            Owner.Book.SetSelectedTab(Index);
        }

        public void Protect(string password)
        {
            Sheet.ProtectSheet(password);
        }

        public void Unprotect(string password)
        {
            Sheet.ProtectSheet(null);
        }

        public void SaveAs(string file, XlFileFormat format)
        {
            using (FileStream stream = File.Create(file))
                WriteText(stream, format);
        }

        /// <summary>Writes the used cells as comma-separated text, or as an HTML table.</summary>
        internal void WriteText(Stream stream, XlFileFormat format)
        {
            bool html = format == XlFileFormat.xlHtml;
            StringBuilder text = new StringBuilder();
            if (html) text.Append("<html><head><meta charset=\"utf-8\"></head><body><table border=\"1\">\n");
            int lastCol = LastColumn;
            for (int r = 0; r < LastRow; r++)
            {
                IRow row = Sheet.GetRow(r);
                if (html) text.Append("<tr>");
                for (int c = 0; c < lastCol; c++)
                {
                    ICell cell = row == null ? null : row.GetCell(c);
                    string value = cell == null ? "" : NativeExcel.Range.CellText(cell);
                    if (html) text.Append("<td>").Append(WebUtility.HtmlEncode(value)).Append("</td>");
                    else text.Append(c > 0 ? "," : "").Append(Csv.Quote(value));
                }
                text.Append(html ? "</tr>\n" : "\r\n");
            }
            if (html) text.Append("</table></body></html>\n");
            byte[] bytes = new UTF8Encoding(false).GetBytes(text.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }
    }
}
