// Stand-in for Aspose.Words.Document and the types around it (Aspose.Words is a paid library):
// the members the invoice/voucher template code calls. A document is kept as RTF: one header
// (font and colour tables) and a list of sections. RTF templates are used as they are; .docx
// templates are read through DocumentFormat.OpenXml (DocxReader); Html and Pdf output carry the
// text (RtfText), the Pdf through iTextSharp.LGPLv2.Core.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose.Words
{
    public enum SaveFormat { Rtf, Html, Pdf }

    public enum ImportFormatMode { UseDestinationStyles, KeepSourceFormatting }

    public class Node
    {
    }

    /// <summary>One section of RTF body text; sections are separated by \sect (a new page).</summary>
    public class Section : Node
    {
        internal string Body;

        internal Section(string body)
        {
            Body = body;
        }
    }

    public class Document : Node
    {
        internal const string DefaultHeader = @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\froman Times New Roman;}}";

        internal static readonly Encoding Rtf1252 = Encoding.GetEncoding(1252);

        internal string Header = DefaultHeader;
        internal readonly List<Section> Sections = new List<Section>();

        /// <summary>A new document holds one blank section, as in Aspose.Words.</summary>
        public Document()
        {
            Sections.Add(new Section(@"\pard\plain\par"));
        }

        public Document(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            Load(ms.ToArray());
        }

        public Document(string fileName)
        {
            Load(File.ReadAllBytes(fileName));
        }

        private void Load(byte[] data)
        {
            string body;
            if (data.Length > 1 && data[0] == (byte)'P' && data[1] == (byte)'K')
            {
                body = DocxReader.ToRtfBody(data);
            }
            else
            {
                string text = Rtf1252.GetString(data);
                int start = text.IndexOf(@"{\rtf", StringComparison.Ordinal);
                if (start >= 0)
                {
                    int split = HeaderEnd(text, start);
                    int end = text.LastIndexOf('}');
                    Header = text.Substring(start, split - start);
                    body = end > split ? text.Substring(split, end - split) : text.Substring(split);
                }
                else
                {
                    body = RtfText.FromPlainText(Encoding.UTF8.GetString(data));
                }
            }
            Sections.Add(new Section(body));
        }

        /// <summary>
        /// The header is "{\rtf1" with its leading control words and the tables that follow
        /// (fonttbl, colortbl, stylesheet, info, ...): it ends after the last of these groups.
        /// </summary>
        private static int HeaderEnd(string rtf, int start)
        {
            string[] headerGroups = { "fonttbl", "colortbl", "stylesheet", "info", "listtable", "listoverridetable",
                "rsidtbl", "xmlnstbl", "filetbl", "revtbl", "defchp", "defpap", "userprops", "pgdsctbl" };
            Match first = Regex.Match(rtf.Substring(start), @"^\{\\rtf\d*");
            int headerEnd = start + first.Length, i = headerEnd;
            while (i < rtf.Length)
            {
                char c = rtf[i];
                if (c == '{')
                {
                    Match m = Regex.Match(rtf.Substring(i, Math.Min(40, rtf.Length - i)), @"^\{(\\\*)?\\([a-zA-Z]+)");
                    if (!m.Success || (!m.Groups[1].Success && Array.IndexOf(headerGroups, m.Groups[2].Value) < 0))
                        break;
                    i = headerEnd = GroupEnd(rtf, i) + 1;
                }
                else if (c == '\\')
                {
                    Match m = Regex.Match(rtf.Substring(i, Math.Min(40, rtf.Length - i)), @"^\\([a-zA-Z]+)(-?\d+)? ?");
                    if (!m.Success || m.Groups[1].Value == "pard" || m.Groups[1].Value == "sectd" || m.Groups[1].Value == "par"
                        || m.Groups[1].Value == "plain" || m.Groups[1].Value.StartsWith("paper") || m.Groups[1].Value.StartsWith("marg"))
                        break;
                    i = headerEnd = i + m.Length;
                }
                else if (c == '\r' || c == '\n') i++;
                else break;
            }
            return headerEnd;
        }

        internal static int GroupEnd(string rtf, int open)
        {
            int depth = 0;
            for (int i = open; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '\\') { i++; continue; }
                if (c == '{') depth++;
                else if (c == '}' && --depth == 0) return i;
            }
            return rtf.Length - 1;
        }

        public Range Range
        {
            get { return new Range(this); }
        }

        public Node FirstChild
        {
            get { return Sections.Count > 0 ? Sections[0] : null; }
        }

        public Node RemoveChild(Node oldChild)
        {
            Sections.Remove(oldChild as Section);
            return oldChild;
        }

        /// <summary>
        /// Appends the sections of srcDoc, each starting a new page. A document that has only
        /// its own blank header takes the header (fonts, colours) of the first document appended.
        /// </summary>
        public void AppendDocument(Document srcDoc, ImportFormatMode importFormatMode)
        {
            if (Header == DefaultHeader)
                Header = srcDoc.Header;
            foreach (Section s in srcDoc.Sections)
                Sections.Add(new Section(s.Body));
        }

        internal string ToRtf()
        {
            StringBuilder sb = new StringBuilder(Header);
            for (int i = 0; i < Sections.Count; i++)
            {
                if (i > 0) sb.Append("\\sect\r\n");
                sb.Append(Sections[i].Body);
            }
            sb.Append('}');
            return sb.ToString();
        }

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            byte[] data;
            if (saveFormat == SaveFormat.Pdf)
                data = RtfText.ToPdf(ToRtf());
            else if (saveFormat == SaveFormat.Html)
                data = Encoding.UTF8.GetBytes(RtfText.ToHtml(ToRtf()));
            else
                data = Rtf1252.GetBytes(ToRtf());
            stream.Write(data, 0, data.Length);
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
                Save(fs, saveFormat);
        }

        public void SaveToPdf(string fileName)
        {
            Save(fileName, SaveFormat.Pdf);
        }
    }

    public class Range
    {
        private readonly Document doc;

        internal Range(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Replaces every occurrence of oldValue in the document text with newValue and returns
        /// the count. Characters outside ASCII match in any of their RTF spellings (\'hh, \uN).
        /// </summary>
        public int Replace(string oldValue, string newValue, bool isMatchCase, bool isMatchWholeWord)
        {
            if (string.IsNullOrEmpty(oldValue)) return 0;
            StringBuilder pattern = new StringBuilder();
            foreach (char c in oldValue)
                pattern.Append(RtfText.CharPattern(c));
            string p = pattern.ToString();
            if (isMatchWholeWord) p = @"(?<![A-Za-z0-9])" + p + @"(?![A-Za-z0-9])";
            Regex re = new Regex(p, isMatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
            string replacement = RtfText.Escape(newValue ?? string.Empty);
            int count = 0;
            foreach (Section s in doc.Sections)
            {
                s.Body = re.Replace(s.Body, m => { count++; return replacement; });
            }
            return count;
        }
    }

    public class DocumentBuilder
    {
        private readonly Document doc;

        public DocumentBuilder(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Puts a floating picture (PNG or JPEG bytes) at the start of the document, positioned
        /// in points from the given column/paragraph, as an RTF shape.
        /// </summary>
        public void InsertImage(byte[] imageBytes, Aspose.Words.Drawing.RelativeHorizontalPosition horzPos, double left,
            Aspose.Words.Drawing.RelativeVerticalPosition vertPos, double top, double width, double height,
            Aspose.Words.Drawing.WrapType wrapType)
        {
            int l = (int)(left * 20), t = (int)(top * 20), w = (int)(width * 20), h = (int)(height * 20);
            bool jpeg = imageBytes.Length > 1 && imageBytes[0] == 0xFF && imageBytes[1] == 0xD8;
            StringBuilder hex = new StringBuilder(imageBytes.Length * 2);
            foreach (byte b in imageBytes) hex.Append(b.ToString("x2"));
            string pict = "{\\pict" + (jpeg ? "\\jpegblip" : "\\pngblip") + "\\picwgoal" + w + "\\pichgoal" + h + " " + hex + "}";
            string shape = "{\\shp{\\*\\shpinst\\shpleft" + l + "\\shptop" + t + "\\shpright" + (l + w) + "\\shpbottom" + (t + h)
                + (horzPos == Aspose.Words.Drawing.RelativeHorizontalPosition.Page ? "\\shpbxpage" : "\\shpbxcolumn")
                + (vertPos == Aspose.Words.Drawing.RelativeVerticalPosition.Page ? "\\shpbypage" : "\\shpbypara")
                + (wrapType == Aspose.Words.Drawing.WrapType.Square ? "\\shpwr2" : "\\shpwr3")
                + "{\\sp{\\sn shapeType}{\\sv 75}}{\\sp{\\sn pib}{\\sv " + pict + "}}}}";
            if (doc.Sections.Count == 0) doc.Sections.Add(new Section(""));
            doc.Sections[0].Body = shape + doc.Sections[0].Body;
        }
    }
}

namespace Aspose.Words.Drawing
{
    public enum RelativeHorizontalPosition { Margin, Page, Column, Character }

    public enum RelativeVerticalPosition { Margin, Page, Paragraph, Line }

    public enum WrapType { None, Inline, TopBottom, Square, Tight, Through }
}
