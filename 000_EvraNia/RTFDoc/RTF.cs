// RTFDoc.RTF: the maker's RTF report writer (missing from the first commit), written from its
// callers in 001, 004, 007 and 008. A report is built top to bottom through calls that carry
// their values by ref (PageSettings, FontSize, FontBold, FontName, Alignment, TypeText,
// NewParaGraph, AddTable / TypeTableText / MoveNextRow / EndTable, headers and footers), and
// closeRTFWeb gives the whole document as RTF text; closeRTF writes it to the file named in Add.
//
// Units and conventions worked out from the callers:
// - margins are inches as text ("0.6"); page orientation 0 is portrait, 1 landscape (A4);
// - table column widths are the running right edges of the cells in twips (clspcommon.DArrwid
//   turns widths into these positions), as RTF's \cellx takes them;
// - the line lists (LeftLineRemove, RightLineRemove, TopLineDisplay) and merge lists hold
//   1-based column numbers, 0 meaning none; MergeRowNo 1 starts a vertical merge of the
//   MergeCols1 columns and 2 continues it on the MergeCols2 columns;
// - cell and body text may carry RTF control words of its own ("\cf13 ... \cf0"), so backslashes
//   pass through; braces and characters outside ASCII are escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace RTFDoc
{
    public class RTF
    {
        // Where text goes: the body, or a header/footer while one is open.
        private readonly StringBuilder body = new StringBuilder();
        private StringBuilder target;
        private readonly List<string> fonts = new List<string>();
        private string header = "", headerFirst = "", footer = "", footerFirst = "";
        private string openPart = "";          // "header", "headerf", "footer", "footerf" or ""
        private StringBuilder partText;
        private string filePath = "";

        // Page
        private short orientation;
        private string marginLeft = "0.6", marginRight = "0.6", marginTop = "0.6", marginBottom = "0.6";

        // Character and paragraph state
        private int fontIndex;
        private int fontSizeHalfPoints = 20;
        private bool bold, underline, italic, strike;
        private string align = "L";

        // Table state
        private bool inTable;
        private short[] cellX = new short[0];
        private bool[] cellLeft, cellRight, cellTop, cellBottom;
        private string[] cellMerge;
        private short rowHeight;
        private string tableAlign = "L", vertAlign = "T";
        private short padLeft, padRight, padTop, padBottom;
        private bool keepRow;
        private readonly List<string> rowCells = new List<string>();
        private StringBuilder cellText;

        public RTF()
        {
            target = body;
            fonts.Add("Arial");
        }

        /// <summary>Names the file that closeRTF writes the document to.</summary>
        public void Add(ref string path)
        {
            filePath = path ?? "";
        }

        /// <summary>
        /// Sets the page: orientation 0 portrait, 1 landscape; margins in inches. FirstPage,
        /// col136printer, samefontforwhole and shirnk are settings of the maker's text-mode
        /// (DOS) printer output and do not change the RTF text.
        /// </summary>
        public void PageSettings(ref short pageorientation, ref string LeftMargin, ref string RightMargin, ref string TopMargin,
            ref string BotMargin, ref bool FirstPage, ref bool col136printer, ref short samefontforwhole, ref byte shirnk)
        {
            orientation = pageorientation;
            marginLeft = LeftMargin; marginRight = RightMargin; marginTop = TopMargin; marginBottom = BotMargin;
        }

        /// <summary>Font size in points as text ("10"); the byte is the text-mode printer size.</summary>
        public void FontSize(ref string FontSizeRTF, ref byte FontSizeDOS)
        {
            FontSize(FontSizeRTF);
        }

        public void FontSize(string FontSizeRTF)
        {
            double pt;
            if (double.TryParse(Convert.ToString(FontSizeRTF).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out pt) && pt > 0)
                fontSizeHalfPoints = (int)Math.Round(pt * 2);
        }

        public void FontBold(ref bool value) { bold = value; }

        public void FontUnderline(ref bool value) { underline = value; }

        public void FontItalic(ref bool value) { italic = value; }

        public void FontStrike(ref bool value) { strike = value; }

        public void FontName(ref string name)
        {
            string n = (name ?? "").Trim();
            if (n == "") return;
            int i = fonts.FindIndex(f => string.Equals(f, n, StringComparison.OrdinalIgnoreCase));
            if (i < 0) { fonts.Add(n); i = fonts.Count - 1; }
            fontIndex = i;
        }

        /// <summary>Paragraph alignment of the text that follows: L, C, R or J.</summary>
        public void Alignment(string value)
        {
            align = (value ?? "L").Trim().ToUpperInvariant();
        }

        /// <summary>Writes text into the current paragraph (or the open table cell).</summary>
        public void TypeText(ref string text)
        {
            if (inTable) { CellBuffer().Append(Run(text)); return; }
            target.Append(ParaStart()).Append(Run(text));
        }

        /// <summary>Writes text into the current table cell and closes the cell.</summary>
        public void TypeTableText(ref string text)
        {
            if (!inTable) { TypeText(ref text); return; }
            if (rowCells.Count >= cellX.Length && cellX.Length > 0) FlushRow();
            StringBuilder cell = CellBuffer();
            cell.Append(Run(text));
            rowCells.Add("\\" + AlignWord() + " " + cell.ToString());
            cellText = null;
        }

        /// <summary>Writes RTF as given (an image, the rupee sign) at the current place.</summary>
        public void WriteRawText(string raw)
        {
            if (inTable) { CellBuffer().Append("{").Append(CharFormat()).Append(" ").Append(raw).Append("}"); return; }
            target.Append(ParaStart()).Append("{").Append(CharFormat()).Append(" ").Append(raw).Append("}");
        }

        public void NewParaGraph()
        {
            if (inTable) { CellBuffer().Append("\\par "); return; }
            target.Append(ParaStart()).Append("\\par\r\n");
            paraOpen = false;
        }

        public void pagebreak()
        {
            if (inTable) EndTable();
            target.Append("\\pard\\page\r\n");
            paraOpen = false;
        }

        /// <summary>
        /// Starts a table (or the next part of one) with the given column edges, lines, merges,
        /// row height, alignments and cell margins. Rows are filled by TypeTableText and ended by
        /// MoveNextRow or EndTable.
        /// </summary>
        public void AddTable(ref short[] Colwidth, ref short[] LeftLineRemove, ref short[] RightLineRemove, ref short[] TopLineDisplay,
            ref short[] MergeCols1, ref short[] MergeCols2, ref bool TopBorder, ref bool BottomBorder, ref bool LeftBorder, ref bool RightBorder,
            ref short ColumnHeight, ref short MergeRowNo, ref string TableAlignment, ref string ColDataAlignment,
            ref short CellLeftMargin, ref short CellRightMargin, ref short CellTopMargin, ref short CellBottomMargin,
            ref bool KeepRowtogether, bool inncol, ref string MergeValue, ref byte TopBotBothBorder, ref string CellAlignment,
            bool FontRotateOnMergeRow, ref string strShowShadow)
        {
            if (inTable) FlushRow();
            if (paraOpen) { target.Append("\\par\r\n"); paraOpen = false; }
            inTable = true;
            List<short> edges = new List<short>();
            foreach (short x in Colwidth ?? new short[0]) if (x > 0) edges.Add(x);
            cellX = edges.ToArray();
            int n = cellX.Length;
            cellLeft = new bool[n]; cellRight = new bool[n]; cellTop = new bool[n]; cellBottom = new bool[n];
            cellMerge = new string[n];
            bool topList = Has(TopLineDisplay);
            for (int c = 1; c <= n; c++)
            {
                cellLeft[c - 1] = LeftBorder && !Contains(LeftLineRemove, c);
                cellRight[c - 1] = RightBorder && !Contains(RightLineRemove, c);
                cellTop[c - 1] = topList ? Contains(TopLineDisplay, c) : TopBorder;
                cellBottom[c - 1] = BottomBorder;
                cellMerge[c - 1] = MergeRowNo == 1 && Contains(MergeCols1, c) ? "\\clvmgf"
                    : MergeRowNo == 2 && Contains(MergeCols2, c) ? "\\clvmrg" : "";
            }
            rowHeight = ColumnHeight;
            tableAlign = (TableAlignment ?? "L").Trim().ToUpperInvariant();
            vertAlign = (ColDataAlignment ?? "T").Trim().ToUpperInvariant();
            padLeft = CellLeftMargin; padRight = CellRightMargin; padTop = CellTopMargin; padBottom = CellBottomMargin;
            keepRow = KeepRowtogether;
        }

        /// <summary>Ends the current row, filling cells not written with empty ones.</summary>
        public void MoveNextRow()
        {
            if (inTable) FlushRow();
        }

        public void EndTable()
        {
            if (!inTable) return;
            FlushRow();
            inTable = false;
            target.Append("\\pard\r\n");
        }

        public void HeaderStart() { OpenPart("header"); }
        public void HeaderFirstPageStart() { OpenPart("headerf"); }
        public void HeaderEnd() { ClosePart(); }
        public void FooterStart() { OpenPart("footer"); }
        public void FooterFirstPageStart() { OpenPart("footerf"); }
        public void FooterEnd() { ClosePart(); }

        /// <summary>Writes the page number field at the current place.</summary>
        public void AddPageNo()
        {
            string field = "{" + CharFormat() + "{\\field{\\*\\fldinst PAGE }{\\fldrslt 1}}}";
            if (inTable) CellBuffer().Append(field); else target.Append(ParaStart()).Append(field);
        }

        /// <summary>Ends the document and gives it as RTF text. The four values are the
        /// text-mode printer's page, copy and paper settings and do not change the text.</summary>
        public string closeRTFWeb(ref byte p_RtfPage, ref byte p_RtfCopy, ref bool p_PaperCutter, ref bool p_EndLastPage)
        {
            return Document();
        }

        /// <summary>Ends the document and writes it to the file named in Add.</summary>
        public void closeRTF(ref byte p_RtfPage, ref byte p_RtfCopy, ref bool p_PaperCutter, ref bool p_EndLastPage)
        {
            string text = Document();
            if (filePath.Trim() != "") File.WriteAllText(filePath, text, Encoding.ASCII);
        }

        // ---- text building ----

        private bool paraOpen;

        private string ParaStart()
        {
            if (paraOpen) return "\\" + AlignWord() + " ";
            paraOpen = true;
            return "\\pard\\" + AlignWord() + " ";
        }

        private string AlignWord()
        {
            switch (align) { case "C": return "qc"; case "R": return "qr"; case "J": return "qj"; default: return "ql"; }
        }

        private string CharFormat()
        {
            return "\\plain\\f" + fontIndex + "\\fs" + fontSizeHalfPoints + (bold ? "\\b" : "") + (italic ? "\\i" : "") + (underline ? "\\ul" : "") + (strike ? "\\strike" : "");
        }

        private string Run(string text)
        {
            return "{" + CharFormat() + " " + Escape(text) + "}";
        }

        internal static string Escape(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in text ?? "")
            {
                if (ch == '{' || ch == '}') sb.Append('\\').Append(ch);
                else if (ch == '\n') sb.Append("\\line ");
                else if (ch == '\r') { }
                else if (ch == '\t') sb.Append("\\tab ");
                else if (ch > 127) sb.Append("\\u").Append((int)(short)ch).Append('?');
                else sb.Append(ch);
            }
            return sb.ToString();
        }

        private StringBuilder CellBuffer()
        {
            if (cellText == null) cellText = new StringBuilder();
            return cellText;
        }

        private void FlushRow()
        {
            if (cellText != null) { rowCells.Add("\\" + AlignWord() + " " + cellText.ToString()); cellText = null; }
            if (rowCells.Count == 0) return;
            int n = Math.Max(cellX.Length, 1);
            StringBuilder row = new StringBuilder("\\trowd\\trgaph0");
            row.Append(tableAlign == "C" ? "\\trqc" : tableAlign == "R" ? "\\trqr" : "\\trql");
            if (rowHeight > 0) row.Append("\\trrh").Append(rowHeight);
            if (keepRow) row.Append("\\trkeep");
            if (padLeft > 0) row.Append("\\trpaddl").Append(padLeft).Append("\\trpaddfl3");
            if (padRight > 0) row.Append("\\trpaddr").Append(padRight).Append("\\trpaddfr3");
            if (padTop > 0) row.Append("\\trpaddt").Append(padTop).Append("\\trpaddft3");
            if (padBottom > 0) row.Append("\\trpaddb").Append(padBottom).Append("\\trpaddfb3");
            for (int c = 0; c < cellX.Length; c++)
            {
                row.Append(cellMerge[c]);
                row.Append(vertAlign == "C" ? "\\clvertalc" : vertAlign == "B" ? "\\clvertalb" : "\\clvertalt");
                if (cellTop[c]) row.Append("\\clbrdrt\\brdrs\\brdrw10");
                if (cellLeft[c]) row.Append("\\clbrdrl\\brdrs\\brdrw10");
                if (cellBottom[c]) row.Append("\\clbrdrb\\brdrs\\brdrw10");
                if (cellRight[c]) row.Append("\\clbrdrr\\brdrs\\brdrw10");
                row.Append("\\cellx").Append(cellX[c]);
            }
            if (cellX.Length == 0) row.Append("\\cellx10000");
            row.Append("\r\n");
            for (int c = 0; c < n; c++)
            {
                string content = c < rowCells.Count ? rowCells[c] : "\\ql ";
                row.Append("\\pard\\intbl").Append(content).Append("\\cell\r\n");
            }
            row.Append("\\row\r\n");
            rowCells.Clear();
            target.Append(row.ToString());
        }

        private void OpenPart(string part)
        {
            if (openPart != "") ClosePart();
            openPart = part;
            partText = new StringBuilder();
            target = partText;
            paraOpen = false;
        }

        private void ClosePart()
        {
            if (openPart == "") return;
            if (inTable) EndTable();
            string text = partText.ToString();
            switch (openPart)
            {
                case "header": header = text; break;
                case "headerf": headerFirst = text; break;
                case "footer": footer = text; break;
                case "footerf": footerFirst = text; break;
            }
            openPart = "";
            target = body;
            paraOpen = false;
        }

        private static bool Has(short[] list)
        {
            if (list == null) return false;
            foreach (short v in list) if (v > 0) return true;
            return false;
        }

        private static bool Contains(short[] list, int col)
        {
            if (list == null) return false;
            foreach (short v in list) if (v == col) return true;
            return false;
        }

        private static int Twips(string inches)
        {
            double v;
            if (!double.TryParse((inches ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v)) v = 0.6;
            return (int)Math.Round(v * 1440);
        }

        private string Document()
        {
            if (openPart != "") ClosePart();
            if (inTable) EndTable();
            StringBuilder doc = new StringBuilder();
            doc.Append("{\\rtf1\\ansi\\ansicpg1252\\deff0\r\n{\\fonttbl");
            for (int i = 0; i < fonts.Count; i++)
            {
                string f = fonts[i];
                bool symbol = f.IndexOf("wingding", StringComparison.OrdinalIgnoreCase) >= 0 || f.IndexOf("symbol", StringComparison.OrdinalIgnoreCase) >= 0;
                doc.Append("{\\f").Append(i).Append(symbol ? "\\fnil\\fcharset2 " : "\\fswiss\\fcharset0 ").Append(f).Append(";}");
            }
            doc.Append("}\r\n");
            // Word's sixteen standard colours, so \cf1..\cf16 in the callers' text have a meaning.
            doc.Append("{\\colortbl;\\red0\\green0\\blue0;\\red0\\green0\\blue255;\\red0\\green255\\blue255;\\red0\\green255\\blue0;" +
                "\\red255\\green0\\blue255;\\red255\\green0\\blue0;\\red255\\green255\\blue0;\\red255\\green255\\blue255;" +
                "\\red0\\green0\\blue128;\\red0\\green128\\blue128;\\red0\\green128\\blue0;\\red128\\green0\\blue128;" +
                "\\red128\\green0\\blue0;\\red128\\green128\\blue0;\\red128\\green128\\blue128;\\red192\\green192\\blue192;}\r\n");
            bool landscape = orientation == 1;
            doc.Append(landscape ? "\\paperw16838\\paperh11906\\landscape" : "\\paperw11906\\paperh16838");
            doc.Append("\\margl").Append(Twips(marginLeft)).Append("\\margr").Append(Twips(marginRight))
               .Append("\\margt").Append(Twips(marginTop)).Append("\\margb").Append(Twips(marginBottom)).Append("\r\n");
            doc.Append("\\sectd").Append(landscape ? "\\lndscpsxn" : "");
            if (headerFirst != "" || footerFirst != "") doc.Append("\\titlepg");
            doc.Append("\r\n");
            if (header != "") doc.Append("{\\header ").Append(header).Append("\\par}\r\n");
            if (headerFirst != "") doc.Append("{\\headerf ").Append(headerFirst).Append("\\par}\r\n");
            if (footer != "") doc.Append("{\\footer ").Append(footer).Append("\\par}\r\n");
            if (footerFirst != "") doc.Append("{\\footerf ").Append(footerFirst).Append("\\par}\r\n");
            doc.Append(body.ToString());
            doc.Append("}");
            return doc.ToString();
        }
    }
}
