using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvraNia
{
    /// <summary>
    /// The registration details of a GSTIN (the GST portal's taxpayer search). Known GSTINs are
    /// kept in tbl_gst_GSTNoDb and known invalid ones in tbl_gst_InvalidGstin, both of the common
    /// data database (soft id 99, read through usp_gst_GSTNoDb: QType 0 gives the record, then the
    /// invalid entry). Others are asked of the GSTIN search at the appSetting GstinSearchUrl, with
    /// {0} standing for the GSTIN (answering the portal's JSON, or one with "error" or "errorCode"
    /// for a GSTIN that is not registered). With no address set, or the search not answering, a
    /// GSTIN not kept answers "error:Verify Again".
    /// </summary>
    public partial class GSTINDetails
    {
        /// <summary>The details as the portal names them (and as tbl_gst_GSTNoDb keeps them).</summary>
        public class gstindetail
        {
            public string gstin;
            public string lgnm;
            public string tradeNam;
            public string stj;
            public string stjCd;
            public string ctj;
            public string ctjCd;
            public string dty;
            public string sts;
            public string rgdt;
        }

        /// <summary>When the details last answered were kept (now for those just fetched).</summary>
        public DateTime upddate = DateTime.Now;

        public const string VerifyAgain = "error:Verify Again";
        public const string Invalid = "error:INVALID";

        /// <summary>
        /// The details as JSON; "error:INVALID" for a GSTIN that is not well formed or not
        /// registered, "error:Verify Again" when it could not be checked. With fromStoredFirst a
        /// kept record answers without asking the search; else (as every caller asks) the search
        /// is asked and the kept record answers only when the search cannot.
        /// </summary>
        public string GetGSTINDetails(string gstin, bool fromStoredFirst)
        {
            gstin = (gstin ?? "").Trim().ToUpper();
            if (!Regex.IsMatch(gstin, "^[0-9]{2}[A-Z0-9]{10}[0-9A-Z]{3}$"))
                return Invalid;
            if (fromStoredFirst)
            {
                string kept = Stored(gstin);
                if (kept != null)
                    return kept;
            }
            string answer = AskService(gstin);
            if (answer == null)
                return Stored(gstin) ?? VerifyAgain;
            JObject jo;
            try
            {
                jo = JObject.Parse(answer);
            }
            catch (JsonException)
            {
                return Stored(gstin) ?? VerifyAgain;
            }
            if (jo["error"] != null || jo["errorCode"] != null)
            {
                AddInvalidGstinDetails(gstin);
                return Invalid;
            }
            AddGstinDetails(jo.ToObject<gstindetail>());
            upddate = DateTime.Now;
            return answer;
        }

        /// <summary>"VALID", "INVALID", or "Retry" when the GSTIN could not be checked now.</summary>
        public string CheckGSTINDBOnline(string gstin)
        {
            string r = GetGSTINDetails(gstin, true);
            if (r == VerifyAgain)
                return "Retry";
            return r.StartsWith("error") ? "INVALID" : "VALID";
        }

        /// <summary>The kept details (upddate telling when they were kept), else those fetched.</summary>
        public string CheckGSTINDBOnlineData(string gstin)
        {
            return GetGSTINDetails(gstin, true);
        }

        /// <summary>Keeps the details (replacing those kept) and drops the GSTIN from the invalid list.</summary>
        public void AddGstinDetails(gstindetail d)
        {
            if (d == null || string.IsNullOrEmpty(d.gstin))
                return;
            new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0).ExecuteNonQuery(
                "DELETE FROM dbo.tbl_gst_InvalidGstin WHERE invgstin=@gstin; " +
                "DELETE FROM dbo.tbl_gst_GSTNoDb WHERE gstin=@gstin; " +
                "INSERT INTO dbo.tbl_gst_GSTNoDb (gstin, lgnm, tradeNam, stj, stjCd, ctj, ctjCd, dty, sts, rgdt, upddate) " +
                "VALUES (@gstin, @lgnm, @tradeNam, @stj, @stjCd, @ctj, @ctjCd, @dty, @sts, @rgdt, GETDATE())",
                CommandType.Text,
                P("@gstin", d.gstin.Trim().ToUpper()), P("@lgnm", d.lgnm), P("@tradeNam", d.tradeNam), P("@stj", d.stj),
                P("@stjCd", d.stjCd), P("@ctj", d.ctj), P("@ctjCd", d.ctjCd), P("@dty", d.dty), P("@sts", d.sts), P("@rgdt", d.rgdt));
        }

        /// <summary>Lists the GSTIN as not registered.</summary>
        public void AddInvalidGstinDetails(string gstin)
        {
            new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0).ExecuteNonQuery(
                "IF NOT EXISTS (SELECT 1 FROM dbo.tbl_gst_InvalidGstin WHERE invgstin=@gstin) " +
                "INSERT INTO dbo.tbl_gst_InvalidGstin (invgstin) VALUES (@gstin)",
                CommandType.Text, P("@gstin", (gstin ?? "").Trim().ToUpper()));
        }

        private static SqlParameter P(string name, string value)
        {
            return new SqlParameter(name, (object)value ?? DBNull.Value);
        }

        /// <summary>The kept record as JSON, "error:INVALID" when listed invalid, null when neither
        /// (or the database cannot be read).</summary>
        private string Stored(string gstin)
        {
            DataSet ds = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0).FillDataset("usp_gst_GSTNoDb", "@QType~@gstin", 0, gstin);
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                gstindetail d = new gstindetail();
                foreach (FieldInfo f in typeof(gstindetail).GetFields())
                    if (dr.Table.Columns.Contains(f.Name) && !dr.IsNull(f.Name))
                        f.SetValue(d, dr[f.Name] is DateTime ? ((DateTime)dr[f.Name]).ToString("dd/MM/yyyy") : dr[f.Name].ToString().Trim());
                if (dr.Table.Columns.Contains("upddate") && !dr.IsNull("upddate"))
                    upddate = Convert.ToDateTime(dr["upddate"]);
                return JsonConvert.SerializeObject(d);
            }
            if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                return Invalid;
            return null;
        }

        /// <summary>The service's answer, or null when no address is set or it does not answer.</summary>
        private static string AskService(string gstin)
        {
            string url = EvraNia.Function.Function.Setting("GstinSearchUrl", "");
            if (url == "")
                return null;
            try
            {
                using (WebClient wc = new WebClient())
                    return wc.DownloadString(string.Format(url, Uri.EscapeDataString(gstin)));
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
