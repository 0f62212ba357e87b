// Stand-in for the NativeExcel library: cell formats. A cell's format is read into a plain
// StyleSpec, changed, and mapped back to a shared NPOI cell style (one per distinct format).
using System.Collections.Generic;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NFont = NPOI.SS.UserModel.IFont;

namespace NativeExcel
{
    internal sealed class StyleSpec
    {
        public string FontName = "Arial";
        public double FontSize = 10;
        public bool Bold, Italic;
        public byte Underline;
        public int FontColor = -1;   // RGB, -1 = automatic
        public int Fill = -1;        // RGB, -1 = none
        public BorderStyle[] Border = new BorderStyle[4];   // left, top, right, bottom
        public int[] BorderColor = { -1, -1, -1, -1 };
        public HorizontalAlignment HAlign = HorizontalAlignment.General;
        public VerticalAlignment VAlign = VerticalAlignment.Bottom;
        public bool Wrap;
        public string Format = "General";
        public bool Locked = true;
        public short PatternColor = -1;   // Excel colour index of the fill pattern, -1 = automatic

        public StyleSpec Clone()
        {
            StyleSpec copy = (StyleSpec)MemberwiseClone();
            copy.Border = (BorderStyle[])Border.Clone();
            copy.BorderColor = (int[])BorderColor.Clone();
            return copy;
        }

        public string FontKey()
        {
            return FontName + "|" + FontSize + "|" + Bold + "|" + Italic + "|" + Underline + "|" + FontColor;
        }

        public string Key()
        {
            return FontKey() + "|" + Fill + "|" + string.Join(",", Border) + "|" + string.Join(",", BorderColor)
                + "|" + HAlign + "|" + VAlign + "|" + Wrap + "|" + Format + "|" + Locked + "|" + PatternColor;
        }
    }

    internal sealed class Styles
    {
        private readonly Workbook owner;
        private readonly Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
        private readonly Dictionary<string, NFont> fonts = new Dictionary<string, NFont>();
        private readonly Dictionary<short, StyleSpec> specs = new Dictionary<short, StyleSpec>();
        private readonly HashSet<short> paletteInUse = new HashSet<short>();
        private readonly bool freshPalette;
        private short nextPaletteSlot = 0x3F;

        /// <summary>freshPalette: the workbook is new, so unused palette entries may be redefined
        /// (in an opened .xls they may colour the template's cells).</summary>
        internal Styles(Workbook owner, bool freshPalette)
        {
            this.owner = owner;
            this.freshPalette = freshPalette;
        }

        private NPOI.SS.UserModel.IWorkbook Book { get { return owner.Book; } }

        internal void Clear()
        {
            styles.Clear();
            fonts.Clear();
            specs.Clear();
        }

        private static int Rgb(byte[] rgb)
        {
            return rgb == null || rgb.Length < 3 ? -1 : (rgb[0] << 16) | (rgb[1] << 8) | rgb[2];
        }

        private int IndexedRgb(short index)
        {
            if (index == HSSFColor.Automatic.Index || index == 0x7FFF || index == 0) return -1;
            HSSFColor color = ((HSSFWorkbook)Book).GetCustomPalette().GetColor(index);
            return color == null ? -1 : Rgb(color.RGB);
        }

        /// <summary>The format of a style, as a copy the caller may change.</summary>
        internal StyleSpec SpecOf(ICellStyle style)
        {
            if (style == null) return new StyleSpec();
            StyleSpec spec;
            if (!specs.TryGetValue(style.Index, out spec))
            {
                spec = ReadSpec(style);
                specs[style.Index] = spec;
            }
            return spec.Clone();
        }

        private StyleSpec ReadSpec(ICellStyle style)
        {
            StyleSpec spec = new StyleSpec();
            NFont font = style.GetFont(Book);
            spec.FontName = font.FontName;
            spec.FontSize = font.FontHeightInPoints;
            spec.Bold = font.IsBold;
            spec.Italic = font.IsItalic;
            spec.Underline = (byte)font.Underline;
            bool xlsx = style is XSSFCellStyle;
            if (xlsx)
            {
                XSSFColor fc = ((XSSFFont)font).GetXSSFColor();
                spec.FontColor = fc == null ? -1 : Rgb(fc.RGB);
            }
            else
                spec.FontColor = font.Color == HSSFColor.Black.Index ? -1 : IndexedRgb(font.Color);
            if (style.FillPattern == FillPattern.SolidForeground)
            {
                IColor fill = style.FillForegroundColorColor;
                spec.Fill = fill == null ? -1 : Rgb(fill.RGB);
            }
            spec.Border[0] = style.BorderLeft;
            spec.Border[1] = style.BorderTop;
            spec.Border[2] = style.BorderRight;
            spec.Border[3] = style.BorderBottom;
            if (xlsx)
            {
                XSSFCellStyle xs = (XSSFCellStyle)style;
                XSSFColor[] colors = { xs.LeftBorderXSSFColor, xs.TopBorderXSSFColor, xs.RightBorderXSSFColor, xs.BottomBorderXSSFColor };
                for (int i = 0; i < 4; i++) spec.BorderColor[i] = colors[i] == null ? -1 : Rgb(colors[i].RGB);
            }
            else
            {
                short[] colors = { style.LeftBorderColor, style.TopBorderColor, style.RightBorderColor, style.BottomBorderColor };
                for (int i = 0; i < 4; i++) spec.BorderColor[i] = colors[i] == HSSFColor.Black.Index ? -1 : IndexedRgb(colors[i]);
            }
            spec.HAlign = style.Alignment;
            spec.VAlign = style.VerticalAlignment;
            spec.Wrap = style.WrapText;
            spec.Format = style.GetDataFormatString() ?? "General";
            spec.Locked = style.IsLocked;
            spec.PatternColor = style.FillBackgroundColor == HSSFColor.Automatic.Index ? (short)-1 : (short)(style.FillBackgroundColor - 7);
            return spec;
        }

        /// <summary>The palette index of an RGB colour in an .xls workbook: an existing entry,
        /// else a redefined custom slot, else the nearest colour.</summary>
        private short PaletteIndex(int rgb)
        {
            HSSFPalette palette = ((HSSFWorkbook)Book).GetCustomPalette();
            byte r = (byte)(rgb >> 16), g = (byte)(rgb >> 8), b = (byte)rgb;
            HSSFColor found = palette.FindColor(r, g, b);
            if (found != null)
            {
                paletteInUse.Add(found.Indexed);
                return found.Indexed;
            }
            while (freshPalette && nextPaletteSlot >= 0x28 && paletteInUse.Contains(nextPaletteSlot)) nextPaletteSlot--;
            if (freshPalette && nextPaletteSlot >= 0x28)
            {
                palette.SetColorAtIndex(nextPaletteSlot, r, g, b);
                paletteInUse.Add(nextPaletteSlot);
                return nextPaletteSlot--;
            }
            return palette.FindSimilarColor(r, g, b).Indexed;
        }

        private static XSSFColor XColor(int rgb)
        {
            return new XSSFColor(new[] { (byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb });
        }

        private NFont FontFor(StyleSpec spec)
        {
            string key = spec.FontKey();
            NFont font;
            if (fonts.TryGetValue(key, out font)) return font;
            font = Book.CreateFont();
            font.FontName = spec.FontName;
            font.FontHeightInPoints = spec.FontSize;
            font.IsBold = spec.Bold;
            font.IsItalic = spec.Italic;
            font.Underline = (FontUnderlineType)spec.Underline;
            if (spec.FontColor >= 0)
            {
                if (font is XSSFFont) ((XSSFFont)font).SetColor(XColor(spec.FontColor));
                else font.Color = PaletteIndex(spec.FontColor);
            }
            fonts[key] = font;
            return font;
        }

        internal ICellStyle StyleFor(StyleSpec spec)
        {
            string key = spec.Key();
            ICellStyle style;
            if (styles.TryGetValue(key, out style)) return style;
            style = Book.CreateCellStyle();
            style.SetFont(FontFor(spec));
            bool xlsx = style is XSSFCellStyle;
            if (spec.Fill >= 0)
            {
                if (xlsx) ((XSSFCellStyle)style).SetFillForegroundColor(XColor(spec.Fill));
                else style.FillForegroundColor = PaletteIndex(spec.Fill);
                style.FillPattern = FillPattern.SolidForeground;
            }
            style.BorderLeft = spec.Border[0];
            style.BorderTop = spec.Border[1];
            style.BorderRight = spec.Border[2];
            style.BorderBottom = spec.Border[3];
            for (int i = 0; i < 4; i++)
            {
                if (spec.BorderColor[i] < 0) continue;
                if (xlsx)
                {
                    XSSFCellStyle xs = (XSSFCellStyle)style;
                    XSSFColor c = XColor(spec.BorderColor[i]);
                    if (i == 0) xs.SetLeftBorderColor(c);
                    else if (i == 1) xs.SetTopBorderColor(c);
                    else if (i == 2) xs.SetRightBorderColor(c);
                    else xs.SetBottomBorderColor(c);
                }
                else
                {
                    short idx = PaletteIndex(spec.BorderColor[i]);
                    if (i == 0) style.LeftBorderColor = idx;
                    else if (i == 1) style.TopBorderColor = idx;
                    else if (i == 2) style.RightBorderColor = idx;
                    else style.BottomBorderColor = idx;
                }
            }
            style.Alignment = spec.HAlign;
            style.VerticalAlignment = spec.VAlign;
            style.WrapText = spec.Wrap;
            style.DataFormat = Book.CreateDataFormat().GetFormat(spec.Format);
            style.IsLocked = spec.Locked;
            if (spec.PatternColor > 0) style.FillBackgroundColor = (short)(spec.PatternColor + 7);
            styles[key] = style;
            return style;
        }
    }
}
