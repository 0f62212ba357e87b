/*
 * Holds the data shapes for e-way bill requests, database access for one client code and financial
 * year (EWInfo), and helpers for calling the e-way bill web service (util). EWInfo methods each
 * open their own SQL connection, run a stored procedure or a single statement, and close it, so
 * they share no state beyond the values given to the constructor. util sends JSON over HTTP,
 * encrypts payloads with an RSA public key read from a PEM file or with an AES session key, maps
 * error codes to text from a JSON file, and appends each request and response to a daily log file.
 */
using System;
using System.Collections.Generic;
using GSTExtLib;
using System.Data;
using System.Net;
using System.IO;
using System.Web;
using Org.BouncyCastle.Security;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Data.SqlClient;
using System.Security.Cryptography;
using GSTExtLib.Sql;


namespace EWayBillSystem
{
    /// <summary>
    /// Field bag for one e-way bill with no validation or defaults beyond the language's own:
    /// strings and itemList start null, numbers start at zero.
    /// </summary>
    public class EWayBill
    {
        public string supplyType;
        public string subSupplyType;
        public string subSupplyDesc;
        public string docType;
        public string docNo;
        public string docDate;
        public string fromGstin;
        public string fromTrdName;
        public string fromAddr1;
        public string fromAddr2;
        public string fromPlace;
        public int fromPincode;
        public int fromStateCode;
        public int actFromStateCode;
        public string toGstin;
        public string toTrdName;
        public string toAddr1;
        public string toAddr2;
        public string toPlace;
        public int toPincode;
        public int toStateCode;
        public int actToStateCode;
        public double totalValue;
        public double cgstValue;
        public double sgstValue;
        public double igstValue;
        public double cessValue;
        public double totInvValue;
        public string transporterId;
        public string transporterName;
        public string transDocNo;
        public string transMode;
        public string transDistance;
        public string transDocDate;
        public string vehicleNo;
        public string vehicleType;
        /// <summary>
        /// Line items of the bill; left null unless the caller assigns a list.
        /// </summary>
        public List<ItemList> itemList;
        public int transactionType;
        public string dispatchFromGSTIN;
        public string dispatchFromTradeName;
        public string shipToGSTIN;
        public string shipToTradeName;
        public double otherValue;
        public double cessNonAdvolValue;
    }

    /// <summary>
    /// One goods line of an e-way bill; rates and amounts are decimal, unlike the double totals on
    /// EWayBill.
    /// </summary>
    public class ItemList
    {
        public string productName;
        public string productDesc;
        public int hsnCode;
        public decimal quantity;
        public string qtyUnit;
        public decimal taxableAmount;
        public decimal cgstRate;
        public decimal sgstRate;
        public decimal igstRate;
        public decimal cessRate;
        public decimal cessAdvol;
    }

    /// <summary>
    /// Vehicle change for an existing bill, keyed by EwbNo.
    /// </summary>
    public class VehicleDetail
    {
        public long EwbNo;
        public string VehicleNo;
        public string FromPlace;
        public int FromState;
        public string ReasonCode;
        public string ReasonRem;
        public string TransDocNo;
        public string TransDocDate;
        public string TransMode;
    }

    /// <summary>
    /// Groups several existing bills under one vehicle and transport document.
    /// </summary>
    public class ConsolidateEWayBill
    {
        public string fromPlace;
        public int fromState;
        public string vehicleNo;
        public string transMode;
        public string TransDocNo;
        public string TransDocDate;
        public List<TripSheetEwbBill> tripSheetEwbBills;
    }

    public class TripSheetEwbBill{
        /// <summary>
        /// Typed as Object, so it can hold either a numeric or a string bill number.
        /// </summary>
        public Object ewbNo;
    }

    /// <summary>
    /// Cancellation request for one bill: the bill number, a reason code and a free-text remark.
    /// </summary>
    public class EWayBillToCancel
    {
        public long ewbNo;
        public int cancelRsnCode;
        public string cancelRmrk;
    }

    /// <summary>
    /// Database access scoped to one client code (_codeNo) and one financial year (_finyear);
    /// _conStr is used to open a fresh connection in each method.
    /// </summary>
    public class EWInfo
    {
        public string _conStr = "";
        public string _codeNo = "";
        public int _finyear;

        public EWInfo(string conStr, string codeNo, int finyear)
        {
            _conStr = conStr;
            _codeNo = codeNo;
            _finyear = finyear;
        }
        /// <summary>
        /// Runs the "load" query of usp_eway_Dashboard for this code. At least one result set is
        /// expected, since Tables[0] is renamed to "Dash" and indexing an empty set throws.
        /// </summary>
        public DataSet GetInfo()
        {
            DataSet ds = new DataSet();
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                SqlCommand _cmd = new SqlCommand("usp_eway_Dashboard", sqlCon);
                _cmd.CommandType = CommandType.StoredProcedure;
                _cmd.Parameters.Add(new SqlParameter("@QryTyp", "load"));
                _cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                ds = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(_cmd));
                ds.Tables[0].TableName = "Dash";
            }
            return ds;
        }
        /// <summary>
        /// Same procedure as GetInfo with QryTyp "summary", returned as a single table named
        /// "tblsummary".
        /// </summary>
        public DataTable GetSummary()
        {
            DataTable dt = new DataTable();
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                SqlCommand _cmd = new SqlCommand("usp_eway_Dashboard", sqlCon);
                _cmd.CommandType = CommandType.StoredProcedure;
                _cmd.Parameters.Add(new SqlParameter("@QryTyp", "summary"));
                _cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                dt = GSTExtLib.Sql.SqlManager.GetDataTable(new SqlDataAdapter(_cmd));
                dt.TableName = "tblsummary";
            }
            return dt;
        }

        /// <summary>
        /// Runs the "fristLoad" action for this code and the given period; nothing is returned, and
        /// any SQL error propagates to the caller.
        /// </summary>
        public void FristLoad(int period)
        {
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                SqlCommand _cmd = new SqlCommand("usp_eway_Dashboard", sqlCon);
                _cmd.CommandType = CommandType.StoredProcedure;
                _cmd.Parameters.Add(new SqlParameter("@QryTyp", "fristLoad"));
                _cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                _cmd.Parameters.Add(new SqlParameter("@period", period));
                SqlManager.ExecuteNonQuery(_cmd);
            }
        }
        /// <summary>
        /// Writes _value into the settings column named by Field for this code only. Field is
        /// placed inside square brackets with every "]" doubled, so it stays a single bracketed
        /// identifier; a null Field becomes an empty name, which SQL Server rejects. Returns the
        /// value SqlManager.ExecuteNonQuery gives back.
        /// </summary>
        public int SetSetting(string Field, string _value)
        {
            int isExecuted = 0;
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                string Qry = "Update syn_cd_tbl_eway_Settings set [" + (Field ?? "").Replace("]", "]]") + "] =@value Where  codeno=@codeno";
                SqlCommand _cmd = new SqlCommand(Qry, sqlCon);
                _cmd.CommandType = CommandType.Text;
                _cmd.Parameters.Add(new SqlParameter("@value", _value));
                _cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                isExecuted = SqlManager.ExecuteNonQuery(_cmd);
            }
            return isExecuted;
        }

        /// <summary>
        /// Runs the EWB_Report query, filtered by supply type, invoice filter and date range, and
        /// always for the constructor's financial year rather than a caller-chosen one.
        /// </summary>
        public DataSet GetReport(string supplytype, string invidflt, string fromDate, string toDate)
        {
            DataSet ds = new DataSet();
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                SqlCommand _cmd = new SqlCommand("usp_Eway_InvoiceInfo", sqlCon);
                _cmd.CommandType = CommandType.StoredProcedure;
                _cmd.Parameters.Add(new SqlParameter("@QryTyp", "EWB_Report"));
                _cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                _cmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                _cmd.Parameters.Add(new SqlParameter("@invidflt", invidflt));
                _cmd.Parameters.Add(new SqlParameter("@fromDate", fromDate));
                _cmd.Parameters.Add(new SqlParameter("@toDate", toDate));
                _cmd.Parameters.Add(new SqlParameter("@period", _finyear));
                ds = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(_cmd));
                ds.Tables[0].TableName = "report";
                // The item table is optional: only when a second result set comes back is it
                // renamed "reportitem".
                if (ds.Tables.Count > 1)
                {
                    ds.Tables[1].TableName = "reportitem";
                }
            }
            return ds;
        }
        /// <summary>
        /// Sets IsUpdatetransporter to 1 on the invoice that matches code, invid and bill number,
        /// in a table whose name ends with period. A "]" in period is doubled inside the brackets,
        /// for example "A]B" gives [tbl_gst_Invoice_A]]B].
        /// </summary>
        public int SetUpdateTranshistry(string period, int invid, string Ew_billno)
        {
            int isExecuted = 0;
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                string Qry = "Update [tbl_gst_Invoice_" + (period ?? "").Replace("]", "]]") + "] set IsUpdatetransporter =1 Where  codeno=@codeno and invid=@invid and Ew_billno=@Ew_billno";
                SqlCommand _cmd = new SqlCommand(Qry, sqlCon);
                _cmd.CommandType = CommandType.Text;
                _cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                _cmd.Parameters.Add(new SqlParameter("@invid", invid));
                _cmd.Parameters.Add(new SqlParameter("@Ew_billno", Ew_billno));
                isExecuted = SqlManager.ExecuteNonQuery(_cmd);
            }
            return isExecuted;
        }
        /// <summary>
        /// The Mismatch query must return three result sets, renamed in order "New", "Edited" and
        /// "Missing"; fewer makes the renaming throw.
        /// </summary>
        public DataSet GetMissmatchReport(string supplytype, int Period)
        {
            DataSet ds = new DataSet();
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                SqlCommand _cmd = new SqlCommand("usp_eway_Import_Invoice", sqlCon);
                _cmd.CommandType = CommandType.StoredProcedure;
                _cmd.Parameters.Add(new SqlParameter("@QryTyp", "Mismatch"));
                _cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                _cmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                _cmd.Parameters.Add(new SqlParameter("@period", Period));
                ds = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(_cmd));
                ds.Tables[0].TableName = "New";
                ds.Tables[1].TableName = "Edited";
                ds.Tables[2].TableName = "Missing";
            }
            return ds;
        }
        /// <summary>
        /// Uploads suggested flags and then applies them, in this order. The caller's table gets
        /// two extra columns, so it must not already contain "codeno" or "supplyType", or AddRange
        /// throws. It must also supply docNo, docDate, Gstin and Sugestflag for the mappings below.
        /// </summary>
        public void UpdateBulkmismatchflag(DataTable dt, string supplytype, int Period)
        {
            dt.Columns.AddRange(new DataColumn[] { new DataColumn("codeno"), new DataColumn("supplyType") });
            dt.AcceptChanges();
            // Expression columns make every row carry the same quoted constant, so each uploaded
            // row is stamped with this code and supply type.
            dt.Columns["codeno"].Expression = "'" + _codeNo.ToString() + "'";
            dt.Columns["supplyType"].Expression = "'" + supplytype.ToString() + "'";
            dt.AcceptChanges();
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(_conStr))
            {
                bulkCopy.ColumnMappings.Add("codeno", "codeno");
                bulkCopy.ColumnMappings.Add("supplyType", "supplyType");
                bulkCopy.ColumnMappings.Add("docNo", "docNo");
                bulkCopy.ColumnMappings.Add("docDate", "docDate");
                bulkCopy.ColumnMappings.Add("Gstin", "Gstin");
                bulkCopy.ColumnMappings.Add("Sugestflag", "Sugestflag");
                // Rows go into a staging table in tempdb, and the UpdateFlag procedure below, run
                // on a separate connection, moves them into place. Running it before the bulk copy
                // would find nothing staged.
                bulkCopy.DestinationTableName = "tempdb.dbo.EW_Import_bill_Flag_tmp";
                // The timeout is in seconds, so large uploads get well over the default of 30.
                bulkCopy.BulkCopyTimeout = 1000;
                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
            }
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                SqlCommand _cmd = new SqlCommand("usp_eway_Import_Invoice", sqlCon);
                _cmd.CommandType = CommandType.StoredProcedure;
                _cmd.Parameters.Add(new SqlParameter("@QryTyp", "UpdateFlag"));
                _cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                _cmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                SqlManager.ExecuteNonQuery(_cmd);
            }
        }
        /// <summary>
        /// Runs the SetMismatch action for the code, period and supply type; errors reach the
        /// caller.
        /// </summary>
        public void Setmismatch(string supplytype, int Period)
        {
            try{
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                SqlCommand _cmd = new SqlCommand("usp_eway_Import_Invoice", sqlCon);
                _cmd.CommandType = CommandType.StoredProcedure;
                _cmd.Parameters.Add(new SqlParameter("@QryTyp", "SetMismatch"));
                _cmd.Parameters.Add(new SqlParameter("@codeno", _codeNo));
                _cmd.Parameters.Add(new SqlParameter("@period", Period));
                _cmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                SqlManager.ExecuteNonQuery(_cmd);
            }
            }catch(Exception Ex){
                throw Ex;
            }
        }
        public DataSet Listofclient()
        {
            DataSet ds = new DataSet();
            using (SqlConnection sqlCon = new SqlConnection(_conStr))
            {
                sqlCon.Open();
                SqlCommand _cmd = new SqlCommand("usp_eway_Dashboard", sqlCon);
                _cmd.CommandType = CommandType.StoredProcedure;
                _cmd.Parameters.Add(new SqlParameter("@QryTyp", "replogall"));
                ds = GSTExtLib.Sql.SqlManager.GetDataSet(new SqlDataAdapter(_cmd));
                ds.Tables[0].TableName = "Info";
            }
            return ds;
        }

    }

   /// <summary>
   /// Web-service helper. _logpath is filled on the first Log call and kept for the life of the
   /// instance.
   /// </summary>
   public class util
    {
        String _logpath;    // Log 
        /// <summary>
        /// Built-in service address, used only when the app setting is absent.
        /// </summary>
        const string eWebService = "https://ewaybill2.nic.in/ewaybillapi/v1.01/";

        public string WebServiceUrl
        {
            // The ?? falls back only when the setting is missing (null); a setting present but
            // empty is returned as an empty string.
            get { return System.Configuration.ConfigurationManager.AppSettings["EWayBillServiceUrl"] ?? eWebService; }
        }

        public util()
        {
        }

        /// <summary>
        /// ASCII encoding turns any non-ASCII character into "?", so text outside ASCII should go
        /// through the byte overload. A null sPostData makes GetBytes throw before any request is
        /// made.
        /// </summary>
        public String execWebRequest(string sUrl, Dictionary<string, string> sHeaders, String sMethod, String sPostData)
        {
            Byte[] bPostData = Encoding.ASCII.GetBytes(sPostData);
            return execWebRequest(sUrl, sHeaders, sMethod, bPostData);
        }
        /// <summary>
        /// Sends one HTTP request with a JSON content type and returns the whole response body as a
        /// string. Redirects are not followed. Error statuses make GetResponse throw a
        /// WebException, so the response is then neither logged nor returned.
        /// </summary>
        public String execWebRequest(string sUrl, Dictionary<string, string> sHeaders, String sMethod, Byte[] bPostData)
        {
            string sResult = null;
            Log("URL : \"" + sUrl + "\" [Method : " + sMethod + "]");

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sUrl);
            request.Method = sMethod;
            request.ContentType = "application/json";
            request.KeepAlive = true;
            request.AllowAutoRedirect = false;
            request.Accept = "*/*";

            // When the page being served has "/web/" in its URL, outgoing calls go through a fixed
            // proxy; otherwise the default proxy applies.
            if (System.Web.HttpContext.Current.Request.Url.AbsoluteUri.ToLower().Contains("/web/"))
            {

                request.Proxy = new WebProxy("192.168.1.2", 97);
            }

            if ((sHeaders != null) && (sHeaders.Count > 0))
            {
                string sHeaderMsg = string.Empty;

                foreach (string key in sHeaders.Keys)
                {
                    // A header that is already set on the request is skipped, not overwritten, and
                    // is left out of the log line.
                    if (request.Headers[key] == null)
                    {
                        request.Headers.Add(key, sHeaders[key]);
                        // Only key names are logged, with every value written as ***, so header
                        // contents never reach the log file.
                        sHeaderMsg += ",\"" + key + "\":\"***\"";
                    }
                }
                sHeaderMsg = "{ " + sHeaderMsg.Substring(1) + " }";
                Log("Headers : " + sHeaderMsg);
            }

            // A body is written only for POST, compared case-insensitively, and only when data is
            // given; for other methods bPostData is ignored.
            if ((sMethod.ToLower() == "post") && (bPostData != null))
            {
                request.ContentLength = bPostData.Length;
                using (Stream ios = request.GetRequestStream())
                {
                    ios.Write(bPostData, 0, bPostData.Length);
                }
                Log("Data : " + Encoding.ASCII.GetString(bPostData));
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream ios = response.GetResponseStream())
                {
                    // StreamReader uses UTF-8 unless a byte order mark says otherwise, while the
                    // request body was built as ASCII.
                    using (StreamReader reader = new StreamReader(ios))
                    {
                        sResult = reader.ReadToEnd();
                    }
                }
            }
            Log("Response : " + sResult + "\r\n");
            return sResult;
        }

        /// <summary>
        /// key is the Base64 DER of a public key, as GetAuthToken returns it. BouncyCastle parses
        /// it, and its modulus and exponent are copied into a .NET RSA provider. The false argument
        /// picks PKCS#1 v1.5 padding instead of OAEP, which caps data at the key size in bytes
        /// minus 11; for a 2048-bit key that is 245 bytes of UTF-8.
        /// </summary>
        public string EncryptAsymmetric(string data,string key)
        {
            RsaKeyParameters pubkey = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(key));

            System.Security.Cryptography.RSAParameters rsaParams = new System.Security.Cryptography.RSAParameters();
            rsaParams.Modulus = pubkey.Modulus.ToByteArrayUnsigned();
            rsaParams.Exponent = pubkey.Exponent.ToByteArrayUnsigned();

            System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            rsa.ImportParameters(rsaParams);

            Byte[] bData = System.Text.Encoding.UTF8.GetBytes(data);
            bData = rsa.Encrypt(bData, false);
            return Convert.ToBase64String(bData);
        }

        /// <summary>
        /// AES in ECB mode with PKCS7 padding, as the e-way bill service takes: text (Base64 of the
        /// payload) is encrypted with the session key sek (Base64) and given back in Base64.
        /// </summary>
        public String EncryptBySymmetricKey(String text, String sek)
        {
            // ECB encrypts each 16-byte block on its own with no IV. The key must decode to 16, 24
            // or 32 bytes, and text must itself be valid Base64, because it is decoded before
            // encryption.
            IBufferedCipher cipher = CipherUtilities.GetCipher("AES/ECB/PKCS7Padding");
            cipher.Init(true, new KeyParameter(Convert.FromBase64String(sek)));
            return Convert.ToBase64String(cipher.DoFinal(Convert.FromBase64String(text)));
        }

        /// <summary>
        /// The reverse of EncryptBySymmetricKey with the key as bytes; the plain bytes are given
        /// back in Base64 (the session key from the service, or a Base64 payload).
        /// </summary>
        public string DecryptBySymmetricKey(string encryptedText, Byte[] key)
        {
            IBufferedCipher cipher = CipherUtilities.GetCipher("AES/ECB/PKCS7Padding");
            cipher.Init(false, new KeyParameter(key));
            // The result is Base64 of the raw decrypted bytes, so a caller wanting text must
            // decode it once more.
            return Convert.ToBase64String(cipher.DoFinal(Convert.FromBase64String(encryptedText)));
        }

        /// <summary>
        /// Reads the PEM public key and strips the BEGIN/END marker lines and line feeds, leaving
        /// the Base64 body that EncryptAsymmetric accepts. Carriage returns are not removed.
        /// </summary>
        public string GetAuthToken()
        {
            string sCert = null;
            using (StreamReader reader = File.OpenText(HttpContext.Current.Server.MapPath("~/BrineVik/EWay/settings/certificate_publickey.pem")))
            {
                sCert = reader.ReadToEnd();
                sCert = sCert.Replace("-----BEGIN PUBLIC KEY-----", "").Replace("-----END PUBLIC KEY-----", "").Replace("\n", "");
            }
            return sCert;
        }

        /// <summary>
        /// ASCII bytes of the Base64 text, not the decoded DER bytes.
        /// </summary>
        public Byte[] GetAuthTokenBytes()
        {
            return System.Text.Encoding.ASCII.GetBytes(GetAuthToken());
        }


        /// <summary>
        /// Looks Code up in a JSON array of objects with "code" and "data" properties and returns
        /// the first match's data. An unknown code comes back unchanged. The file is read and
        /// parsed on every call.
        /// </summary>
        public string getCodeText(string Code)
        {
            string sRetVal = Code;
            JArray a = (JArray)JsonConvert.DeserializeObject(File.ReadAllText(HttpContext.Current.Server.MapPath("~/BrineVik/EWay/settings/error_codes.json")));
            foreach (JObject o in a)
            {
                if (o.Property("code").Value.ToString() == Code)
                {
                    sRetVal = o.Property("data").Value.ToString();
                    break;
                }
            }
            return sRetVal;
        }
        #region---logs files to be recoreded

        /// <summary>
        /// Each entry is prefixed with the time on a 12-hour clock with no AM/PM marker, and
        /// appended to the file chosen on the first call.
        /// </summary>
        public void Log(string sContent)
        {
            if(string.IsNullOrEmpty (_logpath))
            {
                setupLogpath();
            }
            sContent = DateTime.Now.ToString("hh:mm:ss") + " " + sContent + Environment.NewLine;
            File.AppendAllText(_logpath, sContent);
        }

        /// <summary>
        /// Builds the log folder under the application, creating it if missing. The file name holds
        /// the day, month and two-digit year at the time of the first Log call, so an instance that
        /// lives past midnight keeps writing to the earlier day's file.
        /// </summary>
        private void setupLogpath()
        {
            _logpath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/ewayLog");
            if (!Directory.Exists(_logpath))
            {
                System.IO.Directory.CreateDirectory(_logpath);
            }
            _logpath = Path.Combine(_logpath, "log_" + DateTime.Now.ToString("ddMMyy") + ".txt");
        }
        #endregion
        /// <summary>
        /// Maps a numeric sub-supply type to its label. "O" selects the outward list and every
        /// other value, including null, selects the inward list. An id missing from the chosen list
        /// returns "". For example, ("O", 3) gives "Export", but ("I", 3) gives "" because 3
        /// appears only in the outward list.
        /// </summary>
        public string getSubSupplyType(string SupplyType,int id)
        {
            string flag = "";
            if (SupplyType == "O")
            {
                switch (id)
                {
                    case 1: flag = "Supply"; break;
                    case 3: flag = "Export"; break;
                    case 4: flag = "Job Work"; break;
                    case 9: flag = "SKD/CKD"; break;
                    case 5: flag = "For Own Use"; break;
                    case 11: flag = "Recipient Not Known"; break;
                    case 12: flag = "Exhibition or Fairs"; break;
                    case 10: flag = "Line Sales"; break;
                    case 8: flag = "Others"; break;
                }
                
            }
            else
            {
                switch (id)
                {
                    case 1: flag = "Supply"; break;
                    case 2: flag = "Import"; break;
                    case 9: flag = "SKD/CKD"; break;
                    case 6: flag = "Job work Returns"; break;
                    case 7: flag = "Sales Return"; break;
                    case 12: flag = "Exhibition or Fairs"; break;
                    case 5: flag = "For Own Use"; break;
                    case 8: flag = "Others"; break;
                }
               
            }


            return flag;

        }

    }
}
