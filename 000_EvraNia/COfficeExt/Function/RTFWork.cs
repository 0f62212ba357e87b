using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace COfficeExt.Function
{
    /// <summary>
    /// Writes report pages (title lines and tables of rows) as an RTF document.
    /// PageType 1 lays the pages out landscape, any other value portrait (A4).
    /// </summary>
    public class RTFWork
    {
        public int PageType;
        readonly StringBuilder body = new StringBuilder();

        /// <summary>Adds a page: its title lines, then each table with a bold heading row.</summary>
        public void Sheet(rtfPage page)
        {
            if (body.Length > 0) body.Append("\\page\n");
            if (page.Title != null)
                foreach (string t in page.Title)
                    body.Append("\\pard\\qc\\b ").Append(Escape(t)).Append("\\b0\\par\n");
            body.Append("\\pard\\par\n");
            if (page.tblStrucher == null) return;
            foreach (rtfTable tbl in page.tblStrucher)
            {
                List<rtfTableCol> cols = tbl.Column ?? new List<rtfTableCol>();
                Row(cols, null, true);
                if (tbl.Table == null) continue;
                int sr = 0;
                foreach (DataRow dr in tbl.Table.Rows)
                {
                    if (dr.RowState == DataRowState.Deleted) continue;
                    sr++;
                    string[] vals = new string[cols.Count];
                    for (int c = 0; c < cols.Count; c++)
                    {
                        if (cols[c].field == "sr" && !tbl.Table.Columns.Contains("sr")) vals[c] = sr.ToString();
                        else if (tbl.Table.Columns.Contains(cols[c].field)) vals[c] = Format(dr[cols[c].field], cols[c].datatype);
                        else vals[c] = "";
                    }
                    Row(cols, vals, false);
                }
                body.Append("\\pard\\par\n");
            }
        }

        void Row(List<rtfTableCol> cols, string[] vals, bool head)
        {
            body.Append("\\trowd\\trgaph60");
            int x = 0;
            foreach (rtfTableCol c in cols)
            {
                x += c.Width;
                body.Append("\\clbrdrt\\brdrs\\clbrdrl\\brdrs\\clbrdrb\\brdrs\\clbrdrr\\brdrs\\cellx").Append(x);
            }
            body.Append('\n');
            for (int i = 0; i < cols.Count; i++)
            {
                rtfTableCol c = cols[i];
                string align = head ? "\\qc" : c.Align == "C" ? "\\qc" : c.Align == "R" || c.datatype == "decimal" ? "\\qr" : "\\ql";
                bool bold = head || c.bold;
                body.Append("\\pard\\intbl").Append(align).Append(bold ? "\\b " : " ")
                    .Append(Escape(head ? c.Name : vals[i])).Append(bold ? "\\b0" : "").Append("\\cell\n");
            }
            body.Append("\\row\n");
        }

        static string Format(object v, string datatype)
        {
            if (v == null || v == DBNull.Value) return "";
            if (datatype == "decimal")
            {
                decimal d;
                if (decimal.TryParse(v.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d.ToString("0.00", CultureInfo.InvariantCulture);
            }
            if (datatype == "mon")
            {
                int m;
                if (int.TryParse(v.ToString(), out m)) return ExcelWork.MonthName(m);
            }
            if (v is DateTime) return ((DateTime)v).ToString("dd-MM-yyyy");
            return v.ToString();
        }

        static string Escape(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            StringBuilder sb = new StringBuilder();
            foreach (char ch in s)
            {
                if (ch == '\\' || ch == '{' || ch == '}') sb.Append('\\').Append(ch);
                else if (ch > 127) sb.Append("\\u").Append((int)(short)ch).Append('?');
                else if (ch == '\n') sb.Append("\\line ");
                else if (ch != '\r') sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>The whole RTF document.</summary>
        public override string ToString()
        {
            string paper = PageType == 1 ? "\\paperw16838\\paperh11906\\landscape" : "\\paperw11906\\paperh16838";
            return "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}" + paper + "\\margl720\\margr720\\margt720\\margb720\\f0\\fs18\n"
                + body.ToString() + "}";
        }

        /// <summary>The RTF document in Base64.</summary>
        public string toBase64()
        {
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(ToString()));
        }
    }

    /// <summary>One page: name, title lines and its tables.</summary>
    public class rtfPage
    {
        public string Name;
        public string[] Title;
        public List<rtfTable> tblStrucher = new List<rtfTable>();
    }

    /// <summary>A table: its columns and the rows shown.</summary>
    public class rtfTable
    {
        public List<rtfTableCol> Column = new List<rtfTableCol>();
        public DataTable Table;
    }

    /// <summary>A column: width in twips, heading, table field ("sr" numbers the rows), data type, bold, alignment (L, C, R).</summary>
    public class rtfTableCol
    {
        public short Width;
        public string Name;
        public string field;
        public string datatype;
        public bool bold;
        public string Align;

        public rtfTableCol(short _Width, string _Name, string _field, string _datatype)
            : this(_Width, _Name, _field, _datatype, false, "L")
        {
        }

        public rtfTableCol(short _Width, string _Name, string _field, string _datatype, bool _bold)
            : this(_Width, _Name, _field, _datatype, _bold, "L")
        {
        }

        public rtfTableCol(short _Width, string _Name, string _field, string _datatype, bool _bold, string _Align)
        {
            Width = _Width;
            Name = _Name;
            field = _field;
            datatype = _datatype;
            bold = _bold;
            Align = _Align;
        }
    }
}
