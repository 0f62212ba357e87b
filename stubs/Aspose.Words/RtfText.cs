// Part of the Aspose.Words stand-in: RTF spelling of text (for Range.Replace), and the text of
// an RTF document for Html and Pdf output (Pdf through iTextSharp.LGPLv2.Core).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose.Words
{
    internal static class RtfText
    {
        /// <summary>A regex matching one character as RTF may write it.</summary>
        internal static string CharPattern(char c)
        {
            if (c == '\\' || c == '{' || c == '}') return Regex.Escape("\\" + c);
            if (c < 128) return Regex.Escape(c.ToString());
            List<string> alts = new List<string> { Regex.Escape(c.ToString()) };
            byte[] b = Document.Rtf1252.GetBytes(new[] { c });
            string hex = b.Length == 1 && b[0] != (byte)'?' ? b[0].ToString("x2") : null;
            if (hex != null) alts.Add(@"\\'(?i:" + hex + ")");
            alts.Add(@"\\u" + (short)c + @" ?(\\'[0-9a-fA-F]{2}|\?)?");
            return "(?:" + string.Join("|", alts) + ")";
        }

        /// <summary>Text written as RTF: braces and backslashes escaped, line breaks as \line.</summary>
        internal static string Escape(string text)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c == '\r') { if (i + 1 < text.Length && text[i + 1] == '\n') i++; sb.Append("\\line "); }
                else if (c == '\n') sb.Append("\\line ");
                else if (c == '\t') sb.Append("\\tab ");
                else if (c < 128) sb.Append(c);
                else sb.Append("\\u").Append((short)c).Append('?');
            }
            return sb.ToString();
        }

        internal static string FromPlainText(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
                sb.Append("\\pard\\plain ").Append(Escape(line)).Append("\\par\r\n");
            return sb.ToString();
        }

        /// <summary>The text of an RTF document, one line per paragraph, table cells tab-separated.</summary>
        internal static string ToPlainText(string rtf)
        {
            string[] skip = { "fonttbl", "colortbl", "stylesheet", "info", "pict", "listtable", "listoverridetable",
                "rsidtbl", "xmlnstbl", "header", "footer", "headerl", "headerr", "footerl", "footerr", "shpinst" };
            StringBuilder sb = new StringBuilder();
            Stack<bool> skipStack = new Stack<bool>();
            bool skipping = false;
            int ucSkip = 0;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{') { skipStack.Push(skipping); continue; }
                if (c == '}') { skipping = skipStack.Count > 0 && skipStack.Pop(); continue; }
                if (c == '\\')
                {
                    if (i + 1 >= rtf.Length) break;
                    char n = rtf[i + 1];
                    if (n == '\\' || n == '{' || n == '}') { if (!skipping) sb.Append(n); i++; continue; }
                    if (n == '\'')
                    {
                        if (i + 3 < rtf.Length && !skipping && ucSkip == 0)
                            sb.Append(Document.Rtf1252.GetString(new[] { Convert.ToByte(rtf.Substring(i + 2, 2), 16) }));
                        if (ucSkip > 0) ucSkip--;
                        i += 3;
                        continue;
                    }
                    if (n == '*') { skipping = true; i++; continue; }
                    Match m = Regex.Match(rtf.Substring(i, Math.Min(40, rtf.Length - i)), @"^\\([a-zA-Z]+)(-?\d+)? ?");
                    if (!m.Success) { i++; continue; }
                    string word = m.Groups[1].Value;
                    i += m.Length - 1;
                    if (Array.IndexOf(skip, word) >= 0) { skipping = true; continue; }
                    if (skipping) continue;
                    if (word == "par" || word == "line" || word == "row" || word == "sect" || word == "page") sb.Append('\n');
                    else if (word == "tab" || word == "cell") sb.Append('\t');
                    else if (word == "u" && m.Groups[2].Success)
                    {
                        int code = int.Parse(m.Groups[2].Value);
                        sb.Append((char)(code < 0 ? code + 65536 : code));
                        if (i + 1 < rtf.Length && rtf[i + 1] == '?') i++;
                        else ucSkip = 1;
                    }
                    continue;
                }
                if (c == '\r' || c == '\n') continue;
                if (ucSkip > 0) { ucSkip--; continue; }
                if (!skipping) sb.Append(c);
            }
            return sb.ToString();
        }

        internal static string ToHtml(string rtf)
        {
            StringBuilder sb = new StringBuilder("<html><body>");
            foreach (string line in ToPlainText(rtf).Split('\n'))
                sb.Append("<p>").Append(WebUtility.HtmlEncode(line).Replace("\t", "&emsp;")).Append("</p>");
            sb.Append("</body></html>");
            return sb.ToString();
        }

        internal static byte[] ToPdf(string rtf)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                iTextSharp.text.Document pdf = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);
                iTextSharp.text.pdf.PdfWriter.GetInstance(pdf, ms);
                pdf.Open();
                foreach (string line in ToPlainText(rtf).Split('\n'))
                    pdf.Add(new iTextSharp.text.Paragraph(line.Replace('\t', ' ')));
                pdf.Close();
                return ms.ToArray();
            }
        }
    }
}
