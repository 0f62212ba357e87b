using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using EvraNia.CommFunctions;

namespace GSTREFiling
{
    /// <summary>
    /// Common helpers of the return pages and GSTR9CComman: the database calls with parameters
    /// as { name, value } pairs, and the lenient conversions and checks of cell values.
    /// </summary>
    public partial class ClsComnFunAll
    {
        /// <summary>
        /// Runs a stored procedure of the soft id's database for the year; parameters are
        /// { name, value } pairs, names without the "@".
        /// </summary>
        public DataSet FillDataset_Comm(string procName, int softId, int year, object[,] arrParams)
        {
            string sNames;
            object[] oValues = SplitParams(arrParams, out sNames);
            return new dataConnSQL(softId, year).FillDataset(procName, sNames, oValues);
        }

        public int ExecNonQry_Comm(string procName, int softId, int year, object[,] arrParams)
        {
            string sNames;
            object[] oValues = SplitParams(arrParams, out sNames);
            return new dataConnSQL(softId, year).ExecNonQry(procName, sNames, oValues);
        }

        public int ExecNonQryText_Comm(string sql, int softId, int year)
        {
            return new dataConnSQL(softId, year).ExecNonQryText(sql);
        }

        /// <summary>
        /// Copies the table into tableName of the year's GST database; colMap pairs a source
        /// column with its destination column.
        /// </summary>
        public void BulkInsert_Comm(DataTable dt, string[,] colMap, string tableName, int year)
        {
            using (SqlBulkCopy s = new SqlBulkCopy(new dataConnSQL(GSTExtLib.DB.ID, year).ConStrg))
            {
                s.DestinationTableName = tableName;
                s.BulkCopyTimeout = 1000;
                for (int i = 0; i < colMap.GetLength(0); i++)
                    if (dt.Columns.Contains(colMap[i, 0]))
                        s.ColumnMappings.Add(colMap[i, 0], colMap[i, 1]);
                s.WriteToServer(dt);
            }
        }

        /// <summary>
        /// The client's GST registration details (tbl_gst_ginfo) for the year.
        /// </summary>
        public DataSet _GetPinfoData_ex2(string codeno, int year)
        {
            return new dataConnSQL(GSTExtLib.DB.ID, year).FillDataset("select * from [dbo].[tbl_gst_ginfo] where codeno=@codeno",
                CommandType.Text, new SqlParameter("@codeno", codeno));
        }

        /// <summary>
        /// The filing entries of the form (GSTR9C, ...) for the year's return, from the filing
        /// register that saveref.aspx fills on RETFILE.
        /// </summary>
        public DataSet GetDBRetFiledDet_ex(int year, string codeno, string form)
        {
            return new dataConnSQL().FillDataset("select FilingDate, SNo from tblReturnFilingMaster where SoftwareId = 16 and yr=@yr and CodeNo=@CodeNo and FormNo=@FormNo",
                CommandType.Text, new SqlParameter("@yr", year + "-" + (year + 1)), new SqlParameter("@CodeNo", codeno), new SqlParameter("@FormNo", form.ToUpper()));
        }

        public bool IsNullOrEmpty_comm(object value)
        {
            return value == null || value == DBNull.Value || Convert.ToString(value).Trim() == "";
        }

        public string TryConvertToString(object value)
        {
            return IsNullOrEmpty_comm(value) ? "" : Convert.ToString(value).Trim();
        }

        /// <summary>0 for an empty cell or text that is no number.</summary>
        public double TryConvertToDouble(object value)
        {
            double d;
            return double.TryParse(TryConvertToString(value), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        public int TryConvertToInt(object value)
        {
            int i;
            return int.TryParse(TryConvertToString(value), out i) ? i : 0;
        }

        /// <summary>
        /// The date written in the given format; "" for an empty cell or one that is no date.
        /// </summary>
        public string TryConvertToDate(object value, string format)
        {
            if (IsNullOrEmpty_comm(value))
                return "";
            if (value is DateTime)
                return ((DateTime)value).ToString(format, CultureInfo.InvariantCulture);
            DateTime dt;
            string s = TryConvertToString(value);
            if (DateTime.TryParseExact(s, new string[] { format, "dd-MM-yyyy", "dd/MM/yyyy", "dd-MMM-yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)
                || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt.ToString(format, CultureInfo.InvariantCulture);
            return "";
        }

        public bool IsRegexMatched(object value, string pattern)
        {
            return Regex.IsMatch(Convert.ToString(value), pattern);
        }

        /// <summary>
        /// Keeps the printable ASCII characters the portal accepts; line breaks become spaces.
        /// </summary>
        public string ReplaceUnknownChars(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value ?? "")
                sb.Append(c == '\r' || c == '\n' || c == '\t' ? ' ' : (c >= ' ' && c <= '~' ? c : ' '));
            return sb.ToString();
        }

        private static object[] SplitParams(object[,] arrParams, out string sNames)
        {
            object[] oValues = new object[arrParams.GetLength(0)];
            sNames = "";
            for (int i = 0; i < arrParams.GetLength(0); i++)
            {
                sNames += (i == 0 ? "" : "~") + "@" + arrParams[i, 0];
                oValues[i] = arrParams[i, 1];
            }
            return oValues;
        }
    }
}
