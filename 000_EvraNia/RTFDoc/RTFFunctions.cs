// RTFDoc.RTFFunctions: the maker's helpers over the RTF writer, written from their callers.
// DefineArray fills the short arrays that RTF.AddTable takes (column edges, line and merge
// lists); PrintInTable writes one table row's cells from a list of texts and codes.
using System;
using System.Collections.Generic;

namespace RTFDoc
{
    public class RTFFunctions
    {
        /// <summary>Fills the array with the values given (numbers or numeric text).</summary>
        public void DefineArray(ref short[] array, params object[] values)
        {
            array = DefineArray(values);
        }

        public short[] DefineArray(params object[] values)
        {
            List<short> list = new List<short>();
            foreach (object v in values ?? new object[0])
            {
                if (v is object[])
                    list.AddRange(DefineArray((object[])v));
                else
                    list.Add(Convert.ToInt16(v));
            }
            return list.ToArray();
        }

        /// <summary>The font size text for RTF.FontSize.</summary>
        public string FontSeg(int size)
        {
            return size.ToString();
        }

        /// <summary>
        /// Writes one table row from a mixed list and moves to the next row. "\C", "\L", "\R" and
        /// "\J" set the alignment (kept for the cells that follow); "\B", "\I", "\U" and "\S"
        /// switch on bold, italic, underline or strike for the next text only; "\+n" sets font
        /// size n for the next text, after which the size goes back to 8. Any other value is the
        /// text of the next cell; an empty value is an empty cell and turns bold off.
        /// Returns the number of cells written (some callers discard it as `_ = PrintInTable(...)`).
        /// </summary>
        public int PrintInTable(ref RTF mrtf, params object[] items)
        {
            int cells = Print(mrtf, items);
            mrtf.MoveNextRow();
            return cells;
        }

        public int PrintInTable(ref RtfDocument mrtf, params object[] items)
        {
            int cells = Print(mrtf, items);
            mrtf.MoveNextRow();
            return cells;
        }

        /// <summary>The same cell writing as PrintInTable, staying on the row: the caller ends it
        /// with MoveNextRow (or writes more cells into it).</summary>
        public void PrintInTable11(ref RTF mrtf, params object[] items)
        {
            Print(mrtf, items);
        }

        public void PrintInTable11(ref RtfDocument mrtf, params object[] items)
        {
            Print(mrtf, items);
        }

        private static int Print(RTF mRtf, object[] paramVal)
        {
            int cells = 0;
            string fonsiz = "8";
            byte bfonsiz = 0;
            bool bBold = false, bItalic = false, bUline = false, bLine = false, bfs = false;
            foreach (object item in paramVal ?? new object[0])
            {
                string p = Convert.ToString(item);
                if (p == "")
                {
                    bBold = false;
                    mRtf.FontBold(ref bBold);
                    mRtf.TypeTableText(ref p);
                    cells++;
                    continue;
                }
                switch (p)
                {
                    case "\\C": case "\\L": case "\\R": case "\\J":
                        mRtf.Alignment(p.Substring(1, 1));
                        break;
                    case "\\B":
                        bBold = true; mRtf.FontBold(ref bBold);
                        break;
                    case "\\I":
                        bItalic = true; mRtf.FontItalic(ref bItalic);
                        break;
                    case "\\U":
                        bUline = true; mRtf.FontUnderline(ref bUline);
                        break;
                    case "\\S":
                        bLine = true; mRtf.FontStrike(ref bLine);
                        break;
                    default:
                        if (p.Length > 2 && p.Substring(0, 2) == "\\+")
                        {
                            bfs = true;
                            fonsiz = p.Substring(2);
                            mRtf.FontSize(ref fonsiz, ref bfonsiz);
                            break;
                        }
                        mRtf.TypeTableText(ref p);
                        cells++;
                        if (bBold) { bBold = false; mRtf.FontBold(ref bBold); }
                        if (bItalic) { bItalic = false; mRtf.FontItalic(ref bItalic); }
                        if (bUline) { bUline = false; mRtf.FontUnderline(ref bUline); }
                        if (bLine) { bLine = false; mRtf.FontStrike(ref bLine); }
                        if (bfs) { bfs = false; fonsiz = "8"; mRtf.FontSize(ref fonsiz, ref bfonsiz); }
                        break;
                }
            }
            return cells;
        }
    }
}
