using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using NativeExcel;

namespace COfficeExt.Function
{
    /// <summary>
    /// Writes a report sheet (title lines, a bold heading row, then the rows of a table) into a
    /// NativeExcel workbook, and reads the named sheets of a workbook into a DataSet.
    /// </summary>
    public class ExcelWork
    {
        public IWorkbook book;
        int sheetCount;

        public ExcelWork()
        {
            book = Factory.CreateWorkbook();
        }

        /// <summary>Adds the sheet: its title lines, the heading row and one row per table row.</summary>
        public void Sheet(ExSheet sh)
        {
            book.Worksheets.Add();
            sheetCount++;
            IWorksheet ws = book.Worksheets[sheetCount];
            if (!string.IsNullOrEmpty(sh.Name)) ws.Name = sh.Name;

            List<ExSheetColumn> cols = sh.Column;
            if (cols == null || cols.Count == 0)
            {
                cols = new List<ExSheetColumn>();
                if (sh.Table != null)
                    foreach (DataColumn dc in sh.Table.Columns)
                        cols.Add(new ExSheetColumn(15, dc.ColumnName, dc.ColumnName, dc.DataType == typeof(decimal) || dc.DataType == typeof(double) ? "decimal" : "string"));
            }

            int row = 1;
            if (sh.Title != null)
            {
                foreach (string t in sh.Title)
                {
                    ws.Cells[Address(row, 1)].Value = t;
                    ws.Cells[Address(row, 1)].Font.Bold = true;
                    row++;
                }
                row++;
            }
            for (int c = 0; c < cols.Count; c++)
            {
                string a = Address(row, c + 1);
                ws.Cells[a].Value = cols[c].Name;
                ws.Cells[a].Font.Bold = true;
                ws.Cells[a].ColumnWidth = cols[c].Width;
            }
            row++;
            if (sh.Table == null) return;
            foreach (DataRow dr in sh.Table.Rows)
            {
                if (dr.RowState == DataRowState.Deleted) continue;
                for (int c = 0; c < cols.Count; c++)
                {
                    if (!sh.Table.Columns.Contains(cols[c].field)) continue;
                    string a = Address(row, c + 1);
                    ws.Cells[a].Value = CellValue(dr[cols[c].field], cols[c].datatype);
                    if (cols[c].bold) ws.Cells[a].Font.Bold = true;
                }
                row++;
            }
        }

        /// <summary>The workbook as an .xls file in Base64.</summary>
        public string toBase64()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                book.SaveAs(ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>Sends the workbook to the browser as an .xls file of that name.</summary>
        public void Download(string FileName)
        {
            System.Web.HttpResponse res = System.Web.HttpContext.Current.Response;
            res.Clear();
            res.ContentType = "application/vnd.ms-excel";
            res.AddHeader("Content-Disposition", "attachment;filename=" + FileName);
            book.SaveAs(res.OutputStream);
            res.End();
        }

        /// <summary>
        /// Reads the named sheets (all sheets when none are named) into tables of that name; the
        /// first row of a sheet gives the column names.
        /// </summary>
        public static DataSet ReadExcelFile(string path, string[] sheets)
        {
            IWorkbook wb = Factory.OpenWorkbook(path);
            DataSet ds = new DataSet();
            if (sheets == null || sheets.Length == 0)
            {
                List<string> names = new List<string>();
                for (int i = 1; i <= wb.Worksheets.Count; i++) names.Add(wb.Worksheets[i].Name);
                sheets = names.ToArray();
            }
            foreach (string s in sheets)
            {
                IWorksheet ws = wb.Worksheets[s];
                if (ws == null) throw new Exception("Sheet '" + s + "' not found in the file.");
                DataTable dt = ws.UsedRange.GetDataTable(true, true);
                dt.TableName = s;
                ds.Tables.Add(dt);
            }
            return ds;
        }

        static object CellValue(object v, string datatype)
        {
            if (v == null || v == DBNull.Value) return "";
            switch ((datatype ?? "").ToLower())
            {
                case "decimal":
                case "int":
                    decimal d;
                    if (decimal.TryParse(v.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return (double)d;
                    return v.ToString();
                case "mon":
                    int m;
                    if (int.TryParse(v.ToString(), out m)) return MonthName(m);
                    return v.ToString();
                case "date":
                    if (v is DateTime) return ((DateTime)v).ToString("dd-MM-yyyy");
                    return v.ToString();
                default:
                    return v.ToString();
            }
        }

        /// <summary>Period number as shown: 1..12 the month, 13 the total row.</summary>
        internal static string MonthName(int m)
        {
            if (m >= 1 && m <= 12) return CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(m);
            if (m == 13) return "Total";
            return m.ToString();
        }

        /// <summary>"A1" style address of a row and column (both from 1).</summary>
        public static string Address(int row, int col)
        {
            string s = "";
            while (col > 0)
            {
                int r = (col - 1) % 26;
                s = (char)('A' + r) + s;
                col = (col - 1) / 26;
            }
            return s + row.ToString();
        }
    }

    /// <summary>One sheet: name, title lines, columns and the table they show.</summary>
    public class ExSheet
    {
        public string Name;
        public string[] Title;
        public List<ExSheetColumn> Column = new List<ExSheetColumn>();
        public DataTable Table;
    }

    /// <summary>Several tables on one sheet.</summary>
    public class ExSheetWithMultiTb
    {
        public string Name;
        public List<ExSheet> Sheets = new List<ExSheet>();
    }

    /// <summary>A column: width, heading, table field, data type (string, decimal, mon, date), bold.</summary>
    public class ExSheetColumn
    {
        public double Width;
        public string Name;
        public string field;
        public string datatype;
        public bool bold;

        public ExSheetColumn(double _Width, string _Name, string _field, string _datatype)
            : this(_Width, _Name, _field, _datatype, false)
        {
        }

        public ExSheetColumn(double _Width, string _Name, string _field, string _datatype, bool _bold)
        {
            Width = _Width;
            Name = _Name;
            field = _field;
            datatype = _datatype;
            bold = _bold;
        }
    }
}
