// The GSTR-6 helper (Gstr_6.Common) that GSTR6Generate and the GSTR-6 service page call; members
// worked out from their callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace Gstr_6.Common
{
    public class CommonG6
    {
        /// <summary>
        /// A date cell as text in the given format, e.g. 05-07-2017 for "dd-MM-yyyy". An empty or
        /// DBNull cell gives "", and text that is not a date is returned as it is.
        /// </summary>
        public string ConvertToDate(object value, string format)
        {
            if (value == null || value == DBNull.Value) return "";
            if (value is DateTime) return ((DateTime)value).ToString(format, CultureInfo.InvariantCulture);
            string text = Convert.ToString(value).Trim();
            if (text == "") return "";
            DateTime dt;
            if (DateTime.TryParseExact(text, new[] { format, "dd/MM/yyyy", "dd-MM-yyyy", "yyyy-MM-dd", "dd-MMM-yyyy" },
                    CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt))
                return dt.ToString(format, CultureInfo.InvariantCulture);
            return text;
        }

        /// <summary>
        /// The GSTR-6 isd_docty of a recipient type ("R" registered, "UR" unregistered) and a stored
        /// document type ("isd" invoice, "isdcn" credit note): ISD, ISDCN, ISDUR or ISDCNUR; "" when
        /// the pair is not known.
        /// </summary>
        public string GetDocType(string typ, string doctype)
        {
            typ = typ.ToLower();
            doctype = doctype.ToLower();
            if (typ == "r" && doctype == "isd") return "ISD";
            if (typ == "r" && doctype == "isdcn") return "ISDCN";
            if (typ == "ur" && doctype == "isd") return "ISDUR";
            if (typ == "ur" && doctype == "isdcn") return "ISDCNUR";
            return "";
        }

        /// <summary>Runs a stored procedure that changes data; gives the rows it touched.</summary>
        public int ExecuteInsUpdDelProc(string connectionString, string procName, Dictionary<string, object> input)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = NewProc(con, procName, input))
            {
                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Runs a stored procedure and gives every table it returns.</summary>
        public DataSet ExecuteSelectProc(string connectionString, string procName, Dictionary<string, object> input)
        {
            DataSet ds = new DataSet();
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = NewProc(con, procName, input))
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                da.Fill(ds);
            }
            return ds;
        }

        private static SqlCommand NewProc(SqlConnection con, string procName, Dictionary<string, object> input)
        {
            SqlCommand cmd = new SqlCommand(procName, con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            if (input != null)
                foreach (KeyValuePair<string, object> p in input)
                    cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
            return cmd;
        }
    }
}
