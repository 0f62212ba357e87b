// Stand-in for the NativeExcel library: a block of cells (rows r1..r2, columns c1..c2, counted
// from 1) with its values, formats, merging, row/column operations, and DataTable in and out.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace NativeExcel
{
    internal sealed class Range : IRange, IFont, IInterior, IBorders
    {
        internal enum Kind { Cells, Rows, Columns }

        private readonly Worksheet ws;
        private readonly int r1, c1, r2, c2;
        private readonly Kind kind;
        private readonly XlBordersIndex? edge;

        internal Range(Worksheet ws, int r1, int c1, int r2, int c2, Kind kind = Kind.Cells, XlBordersIndex? edge = null)
        {
            this.ws = ws;
            this.r1 = Math.Min(r1, r2); this.r2 = Math.Max(r1, r2);
            this.c1 = Math.Min(c1, c2); this.c2 = Math.Max(c1, c2);
            this.kind = kind;
            this.edge = edge;
        }

        private Styles Styles { get { return ws.Owner.Styles; } }
        // A range reaching the sheet's last row/column (of an .xls sheet too, for ranges made
        // before the workbook became .xlsx) stands for whole columns/rows.
        private bool ToLastRow { get { return r2 >= Math.Min(65536, ws.MaxRow); } }
        private bool ToLastColumn { get { return c2 >= Math.Min(256, ws.MaxColumn); } }
        private bool WholeColumns { get { return r1 == 1 && ToLastRow; } }
        private bool WholeRows { get { return c1 == 1 && ToLastColumn; } }

        // Addressing

        public IRange this[int row, int col]
        {
            get { return new Range(ws, r1 + row - 1, c1 + col - 1, r1 + row - 1, c1 + col - 1); }
        }

        public IRange this[int row1, int col1, int row2, int col2]
        {
            get { return new Range(ws, r1 + row1 - 1, c1 + col1 - 1, r1 + row2 - 1, c1 + col2 - 1); }
        }

        /// <summary>The n-th row of Rows, the n-th column of Columns, else the n-th cell.</summary>
        public IRange this[int index]
        {
            get
            {
                if (kind == Kind.Rows) return new Range(ws, r1 + index - 1, c1, r1 + index - 1, c2, Kind.Rows);
                if (kind == Kind.Columns) return new Range(ws, r1, c1 + index - 1, r2, c1 + index - 1, Kind.Columns);
                int width = c2 - c1 + 1;
                int r = r1 + (index - 1) / width, c = c1 + (index - 1) % width;
                return new Range(ws, r, c, r, c);
            }
        }

        public IRange this[string address]
        {
            get
            {
                int[] a = Parse(address);
                return new Range(ws, r1 + a[0] - 1, c1 + a[1] - 1, r1 + a[2] - 1, c1 + a[3] - 1);
            }
        }

        public IRange this[string cell1, string cell2]
        {
            get
            {
                if (string.IsNullOrEmpty(cell2)) return this[cell1];
                int[] a = Parse(cell1), b = Parse(cell2);
                return new Range(ws, r1 + Math.Min(a[0], b[0]) - 1, c1 + Math.Min(a[1], b[1]) - 1,
                    r1 + Math.Max(a[2], b[2]) - 1, c1 + Math.Max(a[3], b[3]) - 1);
            }
        }

        /// <summary>"A1", "$B$2", "A1:C5", "A:C" or "2:4" as {row1, col1, row2, col2}.</summary>
        private int[] Parse(string address)
        {
            string[] parts = address.Replace("$", "").Trim().Split(':');
            int[] first = ParseCell(parts[0], true), last = ParseCell(parts[parts.Length - 1], false);
            return new[] { first[0], first[1], last[0], last[1] };
        }

        private int[] ParseCell(string cell, bool start)
        {
            int i = 0, col = 0, row = 0;
            cell = cell.Trim().ToUpperInvariant();
            while (i < cell.Length && char.IsLetter(cell[i])) col = col * 26 + (cell[i++] - 'A' + 1);
            if (i < cell.Length) row = int.Parse(cell.Substring(i));
            if (col == 0) col = start ? 1 : ws.MaxColumn;
            if (row == 0) row = start ? 1 : ws.MaxRow;
            return new[] { row, col };
        }

        public IRange EntireRow { get { return new Range(ws, r1, 1, r2, ws.MaxColumn, Kind.Rows); } }
        public IRange EntireColumn { get { return new Range(ws, 1, c1, ws.MaxRow, c2, Kind.Columns); } }
        public IRange Rows { get { return new Range(ws, r1, c1, r2, c2, Kind.Rows); } }
        public IRange Columns { get { return new Range(ws, r1, c1, r2, c2, Kind.Columns); } }
        public int Row { get { return r1; } }
        public int Column { get { return c1; } }

        public int Count
        {
            get
            {
                if (kind == Kind.Rows) return r2 - r1 + 1;
                if (kind == Kind.Columns) return c2 - c1 + 1;
                return (r2 - r1 + 1) * (c2 - c1 + 1);
            }
        }

        // Cell access

        private ICell GetCell(int r, int c, bool create)
        {
            if (create && (r > 65536 || c > 256)) ws.Owner.UpgradeToXlsx();
            IRow row = ws.Sheet.GetRow(r - 1);
            if (row == null)
            {
                if (!create) return null;
                row = ws.Sheet.CreateRow(r - 1);
            }
            ICell cell = row.GetCell(c - 1);
            if (cell == null && create) cell = row.CreateCell(c - 1);
            return cell;
        }

        /// <summary>Last row and column to visit: a range reaching the sheet's end stops at the
        /// used cells, so whole rows, columns and the whole sheet can be formatted.</summary>
        private void Bounds(out int lastRow, out int lastCol)
        {
            lastRow = ToLastRow ? Math.Max(r1, ws.LastRow) : r2;
            lastCol = ToLastColumn ? Math.Max(c1, ws.LastColumn) : c2;
        }

        private void ForEachCell(Action<ICell> action)
        {
            int lastRow, lastCol;
            Bounds(out lastRow, out lastCol);
            for (int r = r1; r <= lastRow; r++)
                for (int c = c1; c <= lastCol; c++)
                    action(GetCell(r, c, true));
        }

        private void ChangeStyle(Action<StyleSpec> change)
        {
            Dictionary<short, ICellStyle> done = new Dictionary<short, ICellStyle>();
            ForEachCell(cell =>
            {
                ICellStyle style;
                if (!done.TryGetValue(cell.CellStyle.Index, out style))
                {
                    StyleSpec spec = Styles.SpecOf(cell.CellStyle);
                    change(spec);
                    style = Styles.StyleFor(spec);
                    done[cell.CellStyle.Index] = style;
                }
                cell.CellStyle = style;
            });
        }

        private StyleSpec FirstSpec
        {
            get
            {
                ICell cell = GetCell(r1, c1, false);
                return Styles.SpecOf(cell == null ? null : cell.CellStyle);
            }
        }

        /// <summary>The cell's value; a formula's value is worked out afresh (formulas written
        /// here have no stored result).</summary>
        internal static object CellValue(ICell cell)
        {
            if (cell.CellType == CellType.Formula)
            {
                try
                {
                    CellValue v = cell.Sheet.Workbook.GetCreationHelper().CreateFormulaEvaluator().Evaluate(cell);
                    if (v != null)
                    {
                        if (v.CellType == CellType.Numeric) return DateUtil.IsCellDateFormatted(cell) ? (object)DateUtil.GetJavaDate(v.NumberValue) : v.NumberValue;
                        if (v.CellType == CellType.String) return v.StringValue;
                        if (v.CellType == CellType.Boolean) return v.BooleanValue;
                    }
                }
                catch (Exception) { }   // a function NPOI cannot work out: the stored result
            }
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell)) return cell.DateCellValue;
                    return cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue;
                case CellType.Boolean: return cell.BooleanCellValue;
                default: return null;
            }
        }

        internal static string CellText(ICell cell)
        {
            if (cell.CellType == CellType.Formula)
            {
                object v = CellValue(cell);
                return v == null ? "" : Convert.ToString(v);
            }
            return new DataFormatter().FormatCellValue(cell);
        }

        private void SetValue(ICell cell, object value)
        {
            if (value == null || value is DBNull) { cell.SetBlank(); return; }
            string text = value as string;
            if (text != null)
            {
                if (text.Length > 1 && text[0] == '=')
                {
                    try { cell.SetCellFormula(text.Substring(1)); return; }
                    catch (Exception) { }
                }
                cell.SetCellValue(text);
            }
            else if (value is bool) cell.SetCellValue((bool)value);
            else if (value is DateTime)
            {
                cell.SetCellValue((DateTime)value);
                if (!DateUtil.IsCellDateFormatted(cell))
                {
                    StyleSpec spec = Styles.SpecOf(cell.CellStyle);
                    spec.Format = "dd/mm/yyyy";
                    cell.CellStyle = Styles.StyleFor(spec);
                }
            }
            else if (value is IConvertible && !(value is char))
                cell.SetCellValue(Convert.ToDouble(value));
            else cell.SetCellValue(Convert.ToString(value));
        }

        // Values

        public object Value
        {
            get
            {
                ICell cell = GetCell(r1, c1, false);
                return cell == null ? null : CellValue(cell);
            }
            set { ForEachCell(cell => SetValue(cell, value)); }
        }

        public string Formula
        {
            get
            {
                ICell cell = GetCell(r1, c1, false);
                if (cell == null) return "";
                return cell.CellType == CellType.Formula ? "=" + cell.CellFormula : CellText(cell);
            }
            set { ForEachCell(cell => SetValue(cell, value != null && !value.StartsWith("=") && value.Length > 0 ? "=" + value : value)); }
        }

        public string NumberFormat
        {
            get { return FirstSpec.Format; }
            set { ChangeStyle(s => s.Format = value); }
        }

        public override string ToString()
        {
            object v = Value;
            return v == null ? "" : Convert.ToString(v);
        }

        // Sizes and visibility

        public double ColumnWidth
        {
            get { return ws.Sheet.GetColumnWidth(c1 - 1) / 256.0; }
            set
            {
                int lastCol = ToLastColumn ? c1 : c2;
                int width = (int)Math.Min(255 * 256, Math.Max(0, value * 256));
                for (int c = c1; c <= lastCol; c++) ws.Sheet.SetColumnWidth(c - 1, width);
            }
        }

        public double RowHeight
        {
            get
            {
                IRow row = ws.Sheet.GetRow(r1 - 1);
                return row == null ? ws.Sheet.DefaultRowHeightInPoints : row.HeightInPoints;
            }
            set
            {
                int lastRow = ToLastRow ? r1 : r2;
                for (int r = r1; r <= lastRow; r++)
                {
                    IRow row = ws.Sheet.GetRow(r - 1) ?? ws.Sheet.CreateRow(r - 1);
                    row.HeightInPoints = (float)value;
                }
            }
        }

        /// <summary>Hides columns for a column range, else rows.</summary>
        public bool Hidden
        {
            get
            {
                if (kind == Kind.Columns) return ws.Sheet.IsColumnHidden(c1 - 1);
                IRow row = ws.Sheet.GetRow(r1 - 1);
                return row != null && row.ZeroHeight;
            }
            set
            {
                if (kind == Kind.Columns)
                {
                    int lastCol = ToLastColumn ? c1 : c2;
                    for (int c = c1; c <= lastCol; c++) ws.Sheet.SetColumnHidden(c - 1, value);
                }
                else
                {
                    int lastRow = ToLastRow ? r1 : r2;
                    for (int r = r1; r <= lastRow; r++)
                    {
                        IRow row = ws.Sheet.GetRow(r - 1) ?? ws.Sheet.CreateRow(r - 1);
                        row.ZeroHeight = value;
                    }
                }
            }
        }

        public void Autofit()
        {
            int lastRow, lastCol;
            Bounds(out lastRow, out lastCol);
            for (int c = c1; c <= lastCol; c++)
            {
                try { ws.Sheet.AutoSizeColumn(c - 1, true); }
                catch (Exception) { }   // no font metrics on this machine: the width stays
            }
        }

        // Formats

        public XlHAlign HorizontalAlignment
        {
            get
            {
                switch (FirstSpec.HAlign)
                {
                    case NPOI.SS.UserModel.HorizontalAlignment.Left: return XlHAlign.xlHAlignLeft;
                    case NPOI.SS.UserModel.HorizontalAlignment.Center: return XlHAlign.xlHAlignCenter;
                    case NPOI.SS.UserModel.HorizontalAlignment.Right: return XlHAlign.xlHAlignRight;
                    case NPOI.SS.UserModel.HorizontalAlignment.Fill: return XlHAlign.xlHAlignFill;
                    case NPOI.SS.UserModel.HorizontalAlignment.Justify: return XlHAlign.xlHAlignJustify;
                    case NPOI.SS.UserModel.HorizontalAlignment.CenterSelection: return XlHAlign.xlHAlignCenterAcrossSelection;
                    case NPOI.SS.UserModel.HorizontalAlignment.Distributed: return XlHAlign.xlHAlignDistributed;
                    default: return XlHAlign.xlHAlignGeneral;
                }
            }
            set
            {
                NPOI.SS.UserModel.HorizontalAlignment a;
                switch (value)
                {
                    case XlHAlign.xlHAlignLeft: a = NPOI.SS.UserModel.HorizontalAlignment.Left; break;
                    case XlHAlign.xlHAlignCenter: a = NPOI.SS.UserModel.HorizontalAlignment.Center; break;
                    case XlHAlign.xlHAlignRight: a = NPOI.SS.UserModel.HorizontalAlignment.Right; break;
                    case XlHAlign.xlHAlignFill: a = NPOI.SS.UserModel.HorizontalAlignment.Fill; break;
                    case XlHAlign.xlHAlignJustify: a = NPOI.SS.UserModel.HorizontalAlignment.Justify; break;
                    case XlHAlign.xlHAlignCenterAcrossSelection: a = NPOI.SS.UserModel.HorizontalAlignment.CenterSelection; break;
                    case XlHAlign.xlHAlignDistributed: a = NPOI.SS.UserModel.HorizontalAlignment.Distributed; break;
                    default: a = NPOI.SS.UserModel.HorizontalAlignment.General; break;
                }
                ChangeStyle(s => s.HAlign = a);
            }
        }

        public XlVAlign VerticalAlignment
        {
            get
            {
                switch (FirstSpec.VAlign)
                {
                    case NPOI.SS.UserModel.VerticalAlignment.Top: return XlVAlign.xlVAlignTop;
                    case NPOI.SS.UserModel.VerticalAlignment.Center: return XlVAlign.xlVAlignCenter;
                    case NPOI.SS.UserModel.VerticalAlignment.Justify: return XlVAlign.xlVAlignJustify;
                    case NPOI.SS.UserModel.VerticalAlignment.Distributed: return XlVAlign.xlVAlignDistributed;
                    default: return XlVAlign.xlVAlignBottom;
                }
            }
            set
            {
                NPOI.SS.UserModel.VerticalAlignment a;
                switch (value)
                {
                    case XlVAlign.xlVAlignTop: a = NPOI.SS.UserModel.VerticalAlignment.Top; break;
                    case XlVAlign.xlVAlignCenter: a = NPOI.SS.UserModel.VerticalAlignment.Center; break;
                    case XlVAlign.xlVAlignJustify: a = NPOI.SS.UserModel.VerticalAlignment.Justify; break;
                    case XlVAlign.xlVAlignDistributed: a = NPOI.SS.UserModel.VerticalAlignment.Distributed; break;
                    default: a = NPOI.SS.UserModel.VerticalAlignment.Bottom; break;
                }
                ChangeStyle(s => s.VAlign = a);
            }
        }

        public bool WrapText
        {
            get { return FirstSpec.Wrap; }
            set { ChangeStyle(s => s.Wrap = value); }
        }

        public bool Locked
        {
            get { return FirstSpec.Locked; }
            set { ChangeStyle(s => s.Locked = value); }
        }

        public IFont Font { get { return this; } }
        public IInterior Interior { get { return this; } }
        public IBorders Borders { get { return this; } }

        private static Color ToColor(int rgb)
        {
            return rgb < 0 ? Color.Empty : Color.FromArgb(rgb >> 16 & 0xFF, rgb >> 8 & 0xFF, rgb & 0xFF);
        }

        private static int ToRgb(Color color)
        {
            return color.IsEmpty ? -1 : (color.R << 16) | (color.G << 8) | color.B;
        }

        /// <summary>A font change over the whole sheet also becomes the workbook's default font,
        /// so cells written later get it too.</summary>
        private void ChangeFont(Action<StyleSpec> change, Action<NPOI.SS.UserModel.IFont> whole)
        {
            if (WholeRows && WholeColumns)
            {
                whole(ws.Owner.Book.GetFontAt(0));
                Styles.Clear();   // formats read before the default font changed are stale
            }
            ChangeStyle(change);
        }

        string IFont.Name
        {
            get { return FirstSpec.FontName; }
            set { ChangeFont(s => s.FontName = value, f => f.FontName = value); }
        }

        double IFont.Size
        {
            get { return FirstSpec.FontSize; }
            set { ChangeFont(s => s.FontSize = value, f => f.FontHeightInPoints = value); }
        }

        bool IFont.Bold
        {
            get { return FirstSpec.Bold; }
            set { ChangeFont(s => s.Bold = value, f => f.IsBold = value); }
        }

        bool IFont.Italic
        {
            get { return FirstSpec.Italic; }
            set { ChangeFont(s => s.Italic = value, f => f.IsItalic = value); }
        }

        XlUnderlineStyle IFont.Underline
        {
            get
            {
                byte u = FirstSpec.Underline;
                return u == 0 ? XlUnderlineStyle.xlUnderlineStyleNone : u == 2 ? XlUnderlineStyle.xlUnderlineStyleDouble : XlUnderlineStyle.xlUnderlineStyleSingle;
            }
            set
            {
                byte u = (byte)(value == XlUnderlineStyle.xlUnderlineStyleNone ? 0 : value == XlUnderlineStyle.xlUnderlineStyleDouble ? 2 : 1);
                ChangeFont(s => s.Underline = u, f => f.Underline = (FontUnderlineType)u);
            }
        }

        Color IFont.Color
        {
            get { return ToColor(FirstSpec.FontColor); }
            set { ChangeStyle(s => s.FontColor = ToRgb(value)); }
        }

        Color IInterior.Color
        {
            get { return ToColor(FirstSpec.Fill); }
            set { ChangeStyle(s => s.Fill = ToRgb(value)); }
        }

        XlPattern IInterior.Pattern
        {
            get { return FirstSpec.Fill < 0 ? XlPattern.xlPatternNone : XlPattern.xlPatternSolid; }
            set
            {
                if (value == XlPattern.xlPatternNone) ChangeStyle(s => s.Fill = -1);
                else ChangeStyle(s => { if (s.Fill < 0) s.Fill = 0xFFFFFF; });
            }
        }

        /// <summary>Excel colour index (1 black, 2 white, ...: palette entry index + 7).</summary>
        int IInterior.PatternColorIndex
        {
            get { return FirstSpec.PatternColor; }
            set { ChangeStyle(s => s.PatternColor = (short)value); }
        }

        // Borders: the whole set (every side of every cell) or one edge of the block.

        public IBorder this[XlBordersIndex index]
        {
            get { return new Range(ws, r1, c1, r2, c2, kind, index); }
        }

        /// <summary>Calls change(spec, side) for each cell side the border covers (0 left, 1 top,
        /// 2 right, 3 bottom).</summary>
        private void ChangeBorder(Action<StyleSpec, int> change)
        {
            int lastRow, lastCol;
            Bounds(out lastRow, out lastCol);
            for (int r = r1; r <= lastRow; r++)
                for (int c = c1; c <= lastCol; c++)
                {
                    List<int> sides = new List<int>();
                    if (edge == null) sides.AddRange(new[] { 0, 1, 2, 3 });
                    else if (edge == XlBordersIndex.xlEdgeLeft && c == c1) sides.Add(0);
                    else if (edge == XlBordersIndex.xlEdgeTop && r == r1) sides.Add(1);
                    else if (edge == XlBordersIndex.xlEdgeRight && c == lastCol) sides.Add(2);
                    else if (edge == XlBordersIndex.xlEdgeBottom && r == lastRow) sides.Add(3);
                    else if (edge == XlBordersIndex.xlInsideVertical && c < lastCol) sides.Add(2);
                    else if (edge == XlBordersIndex.xlInsideHorizontal && r < lastRow) sides.Add(3);
                    else if (edge == XlBordersIndex.xlLeft) sides.Add(0);
                    else if (edge == XlBordersIndex.xlTop) sides.Add(1);
                    else if (edge == XlBordersIndex.xlRight) sides.Add(2);
                    else if (edge == XlBordersIndex.xlBottom) sides.Add(3);
                    if (sides.Count == 0) continue;
                    ICell cell = GetCell(r, c, true);
                    StyleSpec spec = Styles.SpecOf(cell.CellStyle);
                    foreach (int side in sides) change(spec, side);
                    cell.CellStyle = Styles.StyleFor(spec);
                }
        }

        private int FirstSide
        {
            get
            {
                switch (edge)
                {
                    case XlBordersIndex.xlEdgeLeft: case XlBordersIndex.xlLeft: return 0;
                    case XlBordersIndex.xlEdgeRight: case XlBordersIndex.xlRight: case XlBordersIndex.xlInsideVertical: return 2;
                    case XlBordersIndex.xlEdgeBottom: case XlBordersIndex.xlBottom: case XlBordersIndex.xlInsideHorizontal: return 3;
                    default: return 1;
                }
            }
        }

        private static XlBorderWeight WeightOf(BorderStyle b)
        {
            switch (b)
            {
                case BorderStyle.Hair: return XlBorderWeight.xlHairline;
                case BorderStyle.Medium: case BorderStyle.MediumDashed: case BorderStyle.MediumDashDot:
                case BorderStyle.MediumDashDotDot: case BorderStyle.SlantedDashDot: return XlBorderWeight.xlMedium;
                case BorderStyle.Thick: return XlBorderWeight.xlThick;
                default: return XlBorderWeight.xlThin;
            }
        }

        private static XlLineStyle LineOf(BorderStyle b)
        {
            switch (b)
            {
                case BorderStyle.None: return XlLineStyle.xlLineStyleNone;
                case BorderStyle.Dashed: case BorderStyle.MediumDashed: return XlLineStyle.xlDash;
                case BorderStyle.Dotted: return XlLineStyle.xlDot;
                case BorderStyle.Double: return XlLineStyle.xlDouble;
                case BorderStyle.DashDot: case BorderStyle.MediumDashDot: return XlLineStyle.xlDashDot;
                case BorderStyle.DashDotDot: case BorderStyle.MediumDashDotDot: return XlLineStyle.xlDashDotDot;
                case BorderStyle.SlantedDashDot: return XlLineStyle.xlSlantDashDot;
                default: return XlLineStyle.xlContinuous;
            }
        }

        private static BorderStyle Compose(XlLineStyle line, XlBorderWeight weight)
        {
            bool medium = weight == XlBorderWeight.xlMedium || weight == XlBorderWeight.xlThick;
            switch (line)
            {
                case XlLineStyle.xlLineStyleNone: return BorderStyle.None;
                case XlLineStyle.xlDash: return medium ? BorderStyle.MediumDashed : BorderStyle.Dashed;
                case XlLineStyle.xlDot: return BorderStyle.Dotted;
                case XlLineStyle.xlDouble: return BorderStyle.Double;
                case XlLineStyle.xlDashDot: return medium ? BorderStyle.MediumDashDot : BorderStyle.DashDot;
                case XlLineStyle.xlDashDotDot: return medium ? BorderStyle.MediumDashDotDot : BorderStyle.DashDotDot;
                case XlLineStyle.xlSlantDashDot: return BorderStyle.SlantedDashDot;
                default:
                    return weight == XlBorderWeight.xlHairline ? BorderStyle.Hair
                        : weight == XlBorderWeight.xlMedium ? BorderStyle.Medium
                        : weight == XlBorderWeight.xlThick ? BorderStyle.Thick : BorderStyle.Thin;
            }
        }

        public XlLineStyle LineStyle
        {
            get { return LineOf(FirstSpec.Border[FirstSide]); }
            set { ChangeBorder((s, i) => s.Border[i] = Compose(value, WeightOf(s.Border[i]))); }
        }

        public XlBorderWeight Weight
        {
            get { return WeightOf(FirstSpec.Border[FirstSide]); }
            set
            {
                ChangeBorder((s, i) =>
                {
                    XlLineStyle line = s.Border[i] == BorderStyle.None ? XlLineStyle.xlContinuous : LineOf(s.Border[i]);
                    s.Border[i] = Compose(line, value);
                });
            }
        }

        public Color Color
        {
            get { return ToColor(FirstSpec.BorderColor[FirstSide]); }
            set
            {
                ChangeBorder((s, i) =>
                {
                    if (s.Border[i] == BorderStyle.None) s.Border[i] = BorderStyle.Thin;
                    s.BorderColor[i] = ToRgb(value);
                });
            }
        }

        // Structure

        public void Merge()
        {
            if (r1 == r2 && c1 == c2) return;
            CellRangeAddress region = new CellRangeAddress(r1 - 1, r2 - 1, c1 - 1, c2 - 1);
            for (int i = ws.Sheet.NumMergedRegions - 1; i >= 0; i--)
                if (ws.Sheet.GetMergedRegion(i).Intersects(region)) ws.Sheet.RemoveMergedRegion(i);
            ws.Sheet.AddMergedRegion(region);
        }

        public void Select()
        {
            ws.SetSelection(this);
        }

        public void Insert(XlInsertShiftDirection shift)
        {
            if (kind == Kind.Columns || (shift == XlInsertShiftDirection.xlShiftToRight && kind != Kind.Rows))
                ShiftColumns(c1, c2 - c1 + 1 > ws.MaxColumn / 2 ? 1 : c2 - c1 + 1);
            else
            {
                int count = r2 - r1 + 1;
                if (r1 - 1 <= ws.Sheet.LastRowNum)
                    ws.Sheet.ShiftRows(r1 - 1, ws.Sheet.LastRowNum, count, true, false);
            }
        }

        public void Delete()
        {
            Delete(kind == Kind.Columns ? XlDeleteShiftDirection.xlShiftToLeft : XlDeleteShiftDirection.xlShiftUp);
        }

        public void Delete(XlDeleteShiftDirection shift)
        {
            if (shift == XlDeleteShiftDirection.xlShiftToLeft)
            {
                ShiftColumns(c2 + 1, -(c2 - c1 + 1));
                return;
            }
            int count = r2 - r1 + 1;
            for (int r = r1; r <= Math.Min(r2, ws.LastRow); r++)
            {
                IRow row = ws.Sheet.GetRow(r - 1);
                if (row != null) ws.Sheet.RemoveRow(row);
            }
            if (r2 < ws.LastRow)
                ws.Sheet.ShiftRows(r2, ws.Sheet.LastRowNum, -count, true, false);
        }

        /// <summary>Moves the cells from column `from` rightwards by n columns (left when n is
        /// negative), on every row, with their values and formats.</summary>
        private void ShiftColumns(int from, int n)
        {
            int lastCol = ws.LastColumn;
            for (int r = 0; r <= ws.Sheet.LastRowNum; r++)
            {
                IRow row = ws.Sheet.GetRow(r);
                if (row == null) continue;
                if (n > 0)
                    for (int c = lastCol - 1; c >= from - 1; c--) MoveCell(row, c, c + n);
                else
                {
                    for (int c = from - 1 + n; c < from - 1; c++) { ICell old = row.GetCell(c); if (old != null) row.RemoveCell(old); }
                    for (int c = from - 1; c < lastCol; c++) MoveCell(row, c, c + n);
                }
            }
            for (int c = n > 0 ? lastCol - 1 : from - 1; n > 0 ? c >= from - 1 : c < lastCol; c += n > 0 ? -1 : 1)
                if (c + n >= 0) ws.Sheet.SetColumnWidth(c + n, ws.Sheet.GetColumnWidth(c));
        }

        private static void MoveCell(IRow row, int from, int to)
        {
            ICell src = row.GetCell(from);
            ICell old = row.GetCell(to);
            if (old != null) row.RemoveCell(old);
            if (src == null) return;
            ICell dst = row.CreateCell(to);
            dst.CellStyle = src.CellStyle;
            switch (src.CellType)
            {
                case CellType.Numeric: dst.SetCellValue(src.NumericCellValue); break;
                case CellType.String: dst.SetCellValue(src.StringCellValue); break;
                case CellType.Boolean: dst.SetCellValue(src.BooleanCellValue); break;
                case CellType.Formula: dst.SetCellFormula(src.CellFormula); break;
            }
            row.RemoveCell(src);
        }

        // Tables

        /// <summary>The block as a table of text (formattedText) or raw values; with
        /// firstRowIsHeader the first row gives the column names.</summary>
        public DataTable GetDataTable(bool firstRowIsHeader, bool formattedText)
        {
            int lastRow, lastCol;
            Bounds(out lastRow, out lastCol);
            DataTable table = new DataTable(ws.Name);
            int first = r1;
            for (int c = c1; c <= lastCol; c++)
            {
                string name = "Column" + (c - c1 + 1);
                if (firstRowIsHeader)
                {
                    ICell head = GetCell(r1, c, false);
                    string text = head == null ? "" : CellText(head).Trim();
                    if (text.Length > 0) name = text;
                }
                string unique = name;
                for (int k = 1; table.Columns.Contains(unique); k++) unique = name + k;
                table.Columns.Add(unique, formattedText ? typeof(string) : typeof(object));
            }
            if (firstRowIsHeader) first++;
            for (int r = first; r <= lastRow; r++)
            {
                DataRow row = table.NewRow();
                for (int c = c1; c <= lastCol; c++)
                {
                    ICell cell = GetCell(r, c, false);
                    if (formattedText) row[c - c1] = cell == null ? "" : CellText(cell);
                    else row[c - c1] = cell == null ? DBNull.Value : (CellValue(cell) ?? DBNull.Value);
                }
                table.Rows.Add(row);
            }
            table.AcceptChanges();   // rows come unchanged: Delete() marks them until AcceptChanges
            return table;
        }

        public void SetDataTable(DataTable table, bool withHeader)
        {
            int r = r1;
            if (withHeader)
            {
                for (int c = 0; c < table.Columns.Count; c++) SetValue(GetCell(r, c1 + c, true), table.Columns[c].ColumnName);
                r++;
            }
            foreach (DataRow row in table.Rows)
            {
                for (int c = 0; c < table.Columns.Count; c++) SetValue(GetCell(r, c1 + c, true), row[c]);
                r++;
            }
        }
    }
}
