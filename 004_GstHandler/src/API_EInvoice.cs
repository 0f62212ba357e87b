/*
 * Talks to an e-invoice gateway through query-string URLs. The constructor loads the GSTIN and
 * gateway credentials, checks them, and logs in when no token is cached. Login sends a hash of the
 * CMS password, stores the returned token application-wide, then validates the gateway user with
 * that token. Call and CallGetBill build URLs from the shared fields and pass them to GetResponse.
 * GetResponse encrypts any body with the token, retries after a fresh login on an auth failure,
 * and turns errors into a JSON object with status "ReqError".
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Handler;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;

namespace GstHandler
{
    public class API_EInvoice : CtrlComman
    {
        /// <summary>
        /// Set by Call; URI uses it as the action2 value and to decide whether the IRN is appended.
        /// </summary>
        private EI_API_Method Action;

        /// <summary>
        /// The base address ends with "?", so every caller appends its query string straight after
        /// it.
        /// </summary>
        string Host = "https://gsp.einvoice-gateway.example/AppEInv?";
        /// <summary>
        /// Lowercased once here and sent as userid on every request, login included.
        /// </summary>
        string CMSUID = EvraNia.CMSSettings.CmsUserId.ToLower();
        string CMSPWD = EvraNia.CMSSettings.CmsPassword;

        public string GSTIN = "";
        public string IRN = "";
        string APIUID = "";
        string APIPWD = "";
        /// <summary>
        /// Default action for posting; Call switches it to einv_get for GET requests.
        /// </summary>
        string METHOD = "einv_post";

        /// <summary>
        /// Throws before any network call if the CMS settings, the credential row, the GSTIN or the
        /// gateway user and password are missing; only the first row of the lookup is used.
        /// </summary>
        public API_EInvoice()
        {
            if (string.IsNullOrEmpty(CMSUID) || string.IsNullOrEmpty(CMSPWD))
            {
                throw new Exception("CMS Setup is Required First.");
            }
            DataTable dt = Repository.repPartInfo.GetEIUidPwd();
            if (dt.Rows.Count > 0)
            {
                GSTIN = dt.Rows[0]["GSTIN"].ToString();
                // URL-encoded because they are later concatenated unchanged into the validate-user
                // query string.
                APIUID = HttpUtility.UrlEncode(dt.Rows[0]["EIApiUser"].ToString());
                APIPWD = HttpUtility.UrlEncode(dt.Rows[0]["EIApiPassword"].ToString());
            }
            else
            {
                throw new Exception("Provide API UserId and Password");
            }
            if (string.IsNullOrEmpty(GSTIN.Trim()))
            {
                throw new Exception("GSTIN is Required First.");
            }
            if (string.IsNullOrEmpty(APIUID.Trim()) || string.IsNullOrEmpty(APIPWD.Trim()))
            {
                throw new Exception("GSP UserId and Passward is Required First.");
            }
            // The token lives in application state, so one login serves every instance until the
            // gateway rejects it.
            if(Token == "") GetToken();
        }

        /// <summary>
        /// Returns the gateway reply as a JSON string. A non-empty Parameters becomes the encrypted
        /// POST body; otherwise the request is a plain GET.
        /// </summary>
        public string Call(EI_API_Method _Action, string Parameters)
        {
            Action = _Action;
            if (_Action == EI_API_Method.GET)
            {
                this.METHOD = "einv_get";
                if (string.IsNullOrEmpty(IRN))
                {
                    throw new Exception("Provide IRN to Get E-Invoice");
                }
            }
            return this.GetResponse(this.URI, Parameters);
        }

        /// <summary>
        /// Looks up an IRN from document type, number and date, always as a GET with no body; the
        /// values are appended without encoding.
        /// </summary>
        public string CallGetBill(Controller.EInvoice.EISchema.DocDtls Doc)
        {
            string URL = Host + "enf=0&action=einv_get";
            URL += "&prod=" + prod;
            URL += "&userid=" + CMSUID;
            URL += "&gstin=" + GSTIN;
            URL += "&action2=IRNByDocDetails";
            URL += "&token=" + Token;
            URL += "&App=EInv";
            URL += "&doctype=" + Doc.Typ;
            URL += "&docnum=" + Doc.No;
            URL += "&docdate=" + Doc.Dt;
            return this.GetResponse(URL, null);
        }




        /// <summary>
        /// Backed by the application-wide "gstEIToken" entry. It returns an empty string when that
        /// entry is missing or empty, which the constructor reads as not logged in.
        /// </summary>
        string Token
        {
            get
            {
                string str = "";
                if (HttpContext.Current.Application["gstEIToken"] != null && !string.IsNullOrEmpty(HttpContext.Current.Application["gstEIToken"].ToString()))
                {
                    str = HttpContext.Current.Application["gstEIToken"].ToString();
                }
                return str;
            }
            set
            {
                HttpContext.Current.Application["gstEIToken"] = value;
            }
        }
        /// <summary>
        /// Evaluated on every URL build: "1" when the marker file exists in the GSTApi folder, else
        /// "0".
        /// </summary>
        string prod
        {
            get
            {
                string str = "0";
                if (File.Exists(HttpContext.Current.Server.MapPath("~/BrineVik/GSTApi/forprod.txt"))) { str = "1"; }
                return str;
            }
        }
        /// <summary>
        /// For a GET with IRN X this yields
        /// action=einv_get&amp;prod=…&amp;userid=…&amp;gstin=…&amp;action2=GET&amp;token=…&amp;irnno=X
        /// after the host; action2 is the enum name.
        /// </summary>
        string URI
        {
            get
            {
                string url = (Host) + "action=" + METHOD;
                url += "&prod=" + prod;
                url += "&userid=" + CMSUID;
                url += "&gstin=" + GSTIN;
                url += "&action2=" + Action;
                url += "&token=" + Token;
                if (Action == EI_API_Method.GET)
                    url += "&irnno=" + IRN;
                return url;
            }
        }
        /// <summary>
        /// Used as the salt by both Encrypt and Decrypt, so both sides of the exchange must share
        /// it.
        /// </summary>
        string GSTSault
        {
            get
            {
                return "GST_SALT_PLACEHOLDER";
            }
        }

        /// <summary>
        /// The password goes out as the uppercase hex SHA-256 of "_" + password + "_". The token is
        /// cleared before the status check, and any status other than "validated" throws with the
        /// error text or the status. Validation must come after login because it needs the new
        /// token.
        /// </summary>
        private void GetToken()
        {
            string p = "action=login&prod=" + prod + "&userid=" + CMSUID + "&phash=" + GenerateSHA256String("_" + CMSPWD + "_").ToUpper();
            JObject o = JsonConvert.DeserializeObject<JObject>(GetResponse(Host + p, null));
            var s = JOVal(o, "status");
            Token = "";
            if (s == "validated")
            {
                Token = JOVal(o, "token", true);
            }
            else if (!HandlerCommon.IsNullOrEmpty(o["error"])) { throw new Exception(JOVal(o, "error")); }
            else { throw new Exception(s); }
            ValidateUser();
        }
        /// <summary>
        /// Sends the URL-encoded gateway user and password with the fresh token, and throws when
        /// the reply carries an error.
        /// </summary>
        private void ValidateUser()
        {
            string p = "action=einv_validateuser&prod=" + prod + "&userid=" + CMSUID + "&gstin=" + GSTIN + "&uid=" + APIUID + "&password=" + APIPWD + "&token=" + Token;
            JObject o = JsonConvert.DeserializeObject<JObject>(GetResponse(Host + p, null));
            if (JOVal(o, "error", true) != null)
            {
                throw new Exception(JOVal(o, "error"));
            }
        }

        /// <summary>
        /// Replaces the values of password=, token= and phash= parameters and of a JSON "token"
        /// field with ***; for example, "userid=a&amp;token=abc&amp;gstin=b" becomes
        /// "userid=a&amp;token=***&amp;gstin=b".
        /// </summary>
        private static string MaskSecrets(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            text = System.Text.RegularExpressions.Regex.Replace(text, "(password|token|phash)=[^&]*", "$1=***");
            return System.Text.RegularExpressions.Regex.Replace(text, "\"token\"\\s*:\\s*\"[^\"]*\"", "\"token\":\"***\"");
        }

        /// <summary>
        /// Always returns a string: the raw JSON reply, the decrypted reply, or a ReqError object
        /// built from an "error:" reply or a caught exception.
        /// </summary>
        private string GetResponse(string URI, string Parameters)
        {
            try
            {
                // Setting the protocol can throw on some runtimes, and the catch then falls back
                // to plain TLS.
                System.Net.ServicePointManager.SecurityProtocol =
                           System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            }
            catch (Exception)
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls;
            }

            string r;
            // The loop repeats only after a re-login; every other path breaks after one pass.
            while (true)
            {
                try
                {
                    Log(HandlerCommon.codeno, "URI :" + MaskSecrets(URI));
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URI);

                    if (!string.IsNullOrEmpty(Parameters))
                    {
                        Log(HandlerCommon.codeno,"Parameters :"+Parameters);
                        // The body is encrypted inside the loop, so a retry after re-login
                        // re-encrypts it with the new token.
                        string payload = this.Encrypt(Parameters, Token, GSTSault);
                        request.Method = "POST";
                        // The string length equals the byte count because Base64 output is ASCII.
                        request.ContentLength = payload.Length;
                        using (Stream webStream = request.GetRequestStream())
                        {
                            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(payload);
                            webStream.Write(bytes, 0, bytes.Length);
                        }
                    }

                    string responseStr;
                    using (WebResponse response = request.GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        responseStr = reader.ReadToEnd().Trim();
                    }
                    // Login and validate-user URLs are excluded because GetToken itself calls
                    // GetResponse with them, and re-logging in there would recurse.
                    if (!URI.Contains("action=login") && !URI.Contains("action=einv_validateuser") && (responseStr.Contains("request auth") || responseStr.Contains("Invalid Token") || responseStr.Contains("login error")))
                    {
                        string oldToken = Token;
                        this.GetToken();
                        // The old token in the URI is swapped for the new one, so the retried
                        // request carries it.
                        URI = URI.Replace("&token=" + oldToken, "&token=" + Token);
                        continue;
                    }

                    // A reply starting with "{" is taken as plain JSON; anything else is treated
                    // as encrypted Base64.
                    if (responseStr.StartsWith("error:")) r = "{\"status\":\"ReqError\", \"error\":\"" + responseStr.Replace("error:", "") + "\"}";
                    else if (responseStr.StartsWith("{")) r = responseStr;
                    else r = Decrypt(responseStr, Token, GSTSault);
                }
                catch (Exception ex)
                {
                    r = "{\"status\":\"ReqError\", \"error\":\"" + ex.Message + "\"}";
                }
                break;
            }
            Log(HandlerCommon.codeno, MaskSecrets(r));
            return r;
        }

        /// <summary>
        /// Produces 64 lowercase hex characters, two per hash byte.
        /// </summary>
        private string GenerateSHA256String(string inputString)
        {
            SHA256 sha256 = SHA256.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(inputString);
            byte[] hash = sha256.ComputeHash(bytes);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// PBKDF2 runs on the password and the UTF-16 salt bytes, and its consecutive output gives
        /// the key (32 bytes) and then the IV (16 bytes) at the default Rijndael sizes. The text is
        /// encrypted as UTF-16 and returned as Base64.
        /// </summary>
        public string Encrypt(string value, string password, string salt)
        {
            Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
            var aes = new RijndaelManaged();
            byte[] data = keyGenerator.GetBytes(aes.KeySize / 8);
            byte[] v = keyGenerator.GetBytes(aes.BlockSize / 8);
            var encryptor = aes.CreateEncryptor(data, v);
            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    using (var cryptoWriter = new StreamWriter(cryptoStream, Encoding.Unicode))
                    {
                        cryptoWriter.Write(value);
                    }
                }
                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }
        /// <summary>
        /// Mirrors Encrypt with the same derivation order, UTF-16 text and Base64 input. A
        /// different token or salt gives a cryptographic error or wrong text.
        /// </summary>
        public string Decrypt(string text, string password, string salt)
        {
            Rfc2898DeriveBytes keyGenerator = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
            var aes = new RijndaelManaged();
            byte[] data = keyGenerator.GetBytes(aes.KeySize / 8);
            byte[] v = keyGenerator.GetBytes(aes.BlockSize / 8);
            var decryptor = aes.CreateDecryptor(data, v);
            using (var memoryStream = new MemoryStream(Convert.FromBase64String(text)))
            {
                using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                {
                    using (var cryptoReader = new StreamReader(cryptoStream, Encoding.Unicode))
                    {
                        return cryptoReader.ReadToEnd();
                    }

                }
            }
        }

    }
}
