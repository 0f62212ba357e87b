// Part of the Aspose.Words stand-in: a .docx template read through DocumentFormat.OpenXml and
// written as RTF body text (paragraphs with bold/italic/size/alignment, tables, breaks, tabs).
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    internal static class DocxReader
    {
        internal static string ToRtfBody(byte[] docx)
        {
            StringBuilder sb = new StringBuilder();
            using (MemoryStream ms = new MemoryStream(docx))
            using (WordprocessingDocument wd = WordprocessingDocument.Open(ms, false))
            {
                W.Body body = wd.MainDocumentPart.Document.Body;
                foreach (OpenXmlElement e in body.ChildElements)
                    WriteBlock(e, sb);
            }
            return sb.ToString();
        }

        private static void WriteBlock(OpenXmlElement e, StringBuilder sb)
        {
            W.Paragraph p = e as W.Paragraph;
            if (p != null)
            {
                sb.Append("\\pard\\plain").Append(Alignment(p)).Append(' ');
                WriteRuns(p, sb);
                sb.Append("\\par\r\n");
                return;
            }
            W.Table t = e as W.Table;
            if (t == null) return;
            foreach (W.TableRow row in t.Elements<W.TableRow>())
            {
                W.TableCell[] cells = row.Elements<W.TableCell>().ToArray();
                sb.Append("\\trowd\\trgaph108");
                int x = 0;
                foreach (W.TableCell cell in cells)
                {
                    W.TableCellWidth w = cell.TableCellProperties?.TableCellWidth;
                    int width;
                    if (w == null || w.Type?.Value != W.TableWidthUnitValues.Dxa || !int.TryParse(w.Width?.Value, out width))
                        width = 9000 / System.Math.Max(1, cells.Length);
                    x += width;
                    sb.Append("\\clbrdrt\\brdrs\\clbrdrl\\brdrs\\clbrdrb\\brdrs\\clbrdrr\\brdrs\\cellx").Append(x);
                }
                sb.Append("\r\n");
                foreach (W.TableCell cell in cells)
                {
                    bool firstPara = true;
                    foreach (W.Paragraph cp in cell.Elements<W.Paragraph>())
                    {
                        sb.Append(firstPara ? "\\pard\\intbl" + Alignment(cp) + " " : "\\par ");
                        WriteRuns(cp, sb);
                        firstPara = false;
                    }
                    if (firstPara) sb.Append("\\pard\\intbl ");
                    sb.Append("\\cell ");
                }
                sb.Append("\\row\r\n");
            }
        }

        private static string Alignment(W.Paragraph p)
        {
            W.Justification j = p.ParagraphProperties?.Justification;
            if (j == null || j.Val == null) return "";
            if (j.Val.Value == W.JustificationValues.Center) return "\\qc";
            if (j.Val.Value == W.JustificationValues.Right || j.Val.Value == W.JustificationValues.End) return "\\qr";
            if (j.Val.Value == W.JustificationValues.Both) return "\\qj";
            return "";
        }

        private static void WriteRuns(W.Paragraph p, StringBuilder sb)
        {
            foreach (W.Run r in p.Descendants<W.Run>())
            {
                W.RunProperties rp = r.RunProperties;
                sb.Append('{');
                if (rp?.Bold != null && (rp.Bold.Val == null || rp.Bold.Val.Value)) sb.Append("\\b");
                if (rp?.Italic != null && (rp.Italic.Val == null || rp.Italic.Val.Value)) sb.Append("\\i");
                int size;
                if (rp?.FontSize?.Val != null && int.TryParse(rp.FontSize.Val.Value, out size)) sb.Append("\\fs").Append(size);
                sb.Append(' ');
                foreach (OpenXmlElement c in r.ChildElements)
                {
                    if (c is W.Text) sb.Append(RtfText.Escape(((W.Text)c).Text));
                    else if (c is W.TabChar) sb.Append("\\tab ");
                    else if (c is W.Break) sb.Append(((W.Break)c).Type?.Value == W.BreakValues.Page ? "\\page " : "\\line ");
                }
                sb.Append('}');
            }
        }
    }
}
