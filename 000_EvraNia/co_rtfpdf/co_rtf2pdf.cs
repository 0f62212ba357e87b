// co_rtfpdf: the maker's RTF-to-PDF converter (not in the first commit). The reports of the parts
// are RTF text (RTFDoc); co_rtf2pdf.Convert turns one into the bytes of a PDF: the RTF's text,
// paragraph by paragraph, in a monospaced font on A4 pages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace co_rtfpdf
{
    public static class co_rtf2pdf
    {
        const int LinesPerPage = 64;
        const int CharsPerLine = 110;

        /// <summary>PDF of the text of an RTF document.</summary>
        public static byte[] Convert(string rtf)
        {
            List<string> lines = new List<string>();
            foreach (string para in RtfText(rtf ?? "").Split('\n'))
            {
                string p = para.Replace("\t", "    ");
                do
                {
                    lines.Add(p.Length > CharsPerLine ? p.Substring(0, CharsPerLine) : p);
                    p = p.Length > CharsPerLine ? p.Substring(CharsPerLine) : "";
                } while (p.Length > 0);
            }
            return Pdf(lines);
        }

        /// <summary>The text of an RTF document: \par and \line end lines, \tab is a tab, \'hh and
        /// \uN are characters, destinations (font and colour tables, info, pictures) are skipped.</summary>
        internal static string RtfText(string rtf)
        {
            StringBuilder sb = new StringBuilder();
            Stack<bool> skip = new Stack<bool>();
            bool skipping = false;
            int i = 0;
            while (i < rtf.Length)
            {
                char c = rtf[i];
                if (c == '{') { skip.Push(skipping); i++; }
                else if (c == '}') { skipping = skip.Count > 0 ? skip.Pop() : false; i++; }
                else if (c == '\\')
                {
                    i++;
                    if (i >= rtf.Length) break;
                    char n = rtf[i];
                    if (n == '\\' || n == '{' || n == '}') { if (!skipping) sb.Append(n); i++; }
                    else if (n == '*') { skipping = true; i++; }
                    else if (n == '\'')
                    {
                        if (!skipping && i + 2 < rtf.Length)
                            sb.Append(Encoding.GetEncoding(1252).GetString(new[] { byte.Parse(rtf.Substring(i + 1, 2), NumberStyles.HexNumber) }));
                        i += 3;
                    }
                    else if (char.IsLetter(n))
                    {
                        int s = i;
                        while (i < rtf.Length && char.IsLetter(rtf[i])) i++;
                        string word = rtf.Substring(s, i - s);
                        int ps = i;
                        if (i < rtf.Length && (rtf[i] == '-' || char.IsDigit(rtf[i]))) { i++; while (i < rtf.Length && char.IsDigit(rtf[i])) i++; }
                        string num = rtf.Substring(ps, i - ps);
                        if (i < rtf.Length && rtf[i] == ' ') i++;
                        switch (word)
                        {
                            case "fonttbl": case "colortbl": case "stylesheet": case "info": case "pict":
                            case "header": case "footer": case "listtable": case "listoverridetable": case "generator":
                                skipping = true; break;
                            case "par": case "line": case "row": case "page": case "sect":
                                if (!skipping) sb.Append('\n'); break;
                            case "tab": case "cell":
                                if (!skipping) sb.Append('\t'); break;
                            case "u":
                                if (!skipping && num.Length > 0) sb.Append((char)(short)int.Parse(num));
                                if (i < rtf.Length && rtf[i] == '?') i++;
                                break;
                        }
                    }
                    else { if (n == '~' && !skipping) sb.Append(' '); i++; }
                }
                else
                {
                    if (!skipping && c != '\r' && c != '\n') sb.Append(c);
                    i++;
                }
            }
            return sb.ToString();
        }

        static string PdfString(string s)
        {
            StringBuilder sb = new StringBuilder("(");
            foreach (char c in s)
            {
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else if (c < 32 || c > 255) sb.Append('?');
                else sb.Append(c);
            }
            return sb.Append(')').ToString();
        }

        static byte[] Pdf(List<string> lines)
        {
            int pages = Math.Max(1, (lines.Count + LinesPerPage - 1) / LinesPerPage);
            // objects: 1 catalog, 2 pages, 3 font, then page i: 4+2i, its content 5+2i
            List<string> objs = new List<string>();
            objs.Add("<< /Type /Catalog /Pages 2 0 R >>");
            StringBuilder kids = new StringBuilder();
            for (int p = 0; p < pages; p++) kids.Append(4 + 2 * p).Append(" 0 R ");
            objs.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages + " >>");
            objs.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
            for (int p = 0; p < pages; p++)
            {
                StringBuilder content = new StringBuilder("BT /F1 8 Tf 10 TL 30 810 Td\n");
                for (int l = p * LinesPerPage; l < Math.Min(lines.Count, (p + 1) * LinesPerPage); l++)
                    content.Append(PdfString(lines[l])).Append(" '\n");
                content.Append("ET");
                objs.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                string c = content.ToString();
                objs.Add("<< /Length " + Encoding.GetEncoding(1252).GetByteCount(c) + " >>\nstream\n" + c + "\nendstream");
            }
            Encoding enc = Encoding.GetEncoding(1252);
            MemoryStream ms = new MemoryStream();
            List<long> offsets = new List<long>();
            Action<string> w = s => { byte[] b = enc.GetBytes(s); ms.Write(b, 0, b.Length); };
            w("%PDF-1.4\n");
            for (int o = 0; o < objs.Count; o++)
            {
                offsets.Add(ms.Position);
                w((o + 1) + " 0 obj\n" + objs[o] + "\nendobj\n");
            }
            long xref = ms.Position;
            w("xref\n0 " + (objs.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long off in offsets) w(off.ToString("0000000000") + " 00000 n \n");
            w("trailer\n<< /Size " + (objs.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return ms.ToArray();
        }
    }
}
