/*
 * Wraps a remote service that is reached through HTTP query-string calls. Each public call sets
 * the private action name and its URL parameters. GetResponse() then builds the URL through
 * GetRequestUrl and sends it through GetResponse(string). That overload adds header parameters,
 * can encrypt a POST body, and decrypts a reply flagged as encrypted. It also logs each step to a
 * daily file and folds known reply texts into short codes such as VALIDATED, OTPSENT, REQTOKEN and
 * LOGINCMS. The token and the HTTPS flag live in HttpContext application state, so they are shared
 * application-wide and need a current HTTP context; the token stored by ValidateLOGIN is sent with
 * later calls and used as the encryption password.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;

using System.IO;
using System.Security.Cryptography;

using System.Net;
using System.Net.Security;

using Newtonsoft.Json;

using System.Security.Cryptography.X509Certificates;

public class GSTApis
{
    /// <summary>
    /// Holds the unmapped reply of the last GetResponse(string) call; RequestEVC then overwrites it
    /// with the mapped result.
    /// </summary>
    public string ResponseStr;
    /// <summary>
    /// Written in square brackets into each log line to tag its entries.
    /// </summary>
    public string sCodeNo;
    #region Private Variables
    
    /// <summary>
    /// Each login and OTP method replaces this with a fresh collection, so parameters the caller
    /// set beforehand are dropped by those calls.
    /// </summary>
    private System.Collections.Specialized.NameValueCollection _UrlParemeters;

    private System.Collections.Specialized.NameValueCollection _HeaderParameters;
    /// <summary>
    /// Reset at the start of each GetResponse(string) call and set when the reply is flagged as an
    /// error, mapped to a short code or replaced after an exception.
    /// </summary>
    public bool responseModified = false;
    /// <summary>
    /// Lets WriteInLog put three extra blank lines before only the first entry this instance
    /// writes.
    /// </summary>
    private bool bWriteStarted = false;
    /// <summary>
    /// Sent as the action URL parameter; it also decides the HTTP verb, which is POST only when
    /// this holds gstr_post.
    /// </summary>
    private string _Method = "gstr_get";
    private bool _DoEncrypt = true;
    #endregion

    #region Properties
    // Collection of Parameters to be sent as URI Parameters            
    public System.Collections.Specialized.NameValueCollection UrlParemeters
    {
        get
        {
            return _UrlParemeters;
        }
        set
        {
            // Copies the entries of the given collection, so later changes to the caller's
            // collection do not reach this object.
            _UrlParemeters = new System.Collections.Specialized.NameValueCollection(value);
        }
    }

    // Collection of Parameters to be sent as HTTP Header
    public System.Collections.Specialized.NameValueCollection HeaderParameters
    {
        get
        {
            return _HeaderParameters;
        }
        set
        {
            _HeaderParameters = new System.Collections.Specialized.NameValueCollection(value);
        }
    }

    public bool DoEncrypt
    {
        get
        {
            return _DoEncrypt;
        }
        set
        {
            _DoEncrypt = value;
        }
    }
    // Method Type (GET or POST)
    public string Method
    {
        get
        {
            // Any other action, including the login and OTP actions, is sent as GET.
            if (_Method.ToLower().Equals("gstr_post"))
                return "POST";
            else
                return "GET";
        }
        set
        {
            // POST and PUT map to gstr_post and GET maps to gstr_get, case-insensitively; any
            // other text is stored unchanged as the action name, which then makes the verb GET.
            if (value.ToUpper().Equals("POST") || value.ToUpper().Equals("PUT"))
                _Method = "gstr_post";
            else if (value.ToUpper() == "GET" || value.ToUpper() == "GSTR_GET")
                _Method = "gstr_get";
            else
                _Method = value;
        }
    }

    /// <summary>
    /// Ends in ? so GetRequestUrl can append the query string directly; GetRequestUrl may overwrite
    /// it from marker files.
    /// </summary>
    public string websiteUrl = "https://gsp.brinevik.example/app?";


    private string _Action = "";
    /// <summary>
    /// Write-only; a non-empty value is sent as action2.
    /// </summary>
    public string Action
    {
       
        set
        {
            _Action = value;
        }
    }

    private string _postData = "";
    public string DataToPost
    {
        get
        {
            return _postData;
        }
        set
        {
            _postData = value;
        }
    }
    #endregion

    #region Constructor
    private string _GSTIN = string.Empty;
    /// <summary>
    /// Both collections start empty, so GetRequestUrl and GetResponse(string) can read Count
    /// without null checks.
    /// </summary>
    public GSTApis(string GSTIN)
    {
        _GSTIN = GSTIN;
        _UrlParemeters = new System.Collections.Specialized.NameValueCollection();
        _HeaderParameters = new System.Collections.Specialized.NameValueCollection();
    }
    #endregion

    #region Login & OTP methods
    /// <summary>
    /// Sends only the standard fields, including the stored token. Returns true only for a reply
    /// mapped to VALIDATED, which needs a validated status that is not followed by a token field.
    /// </summary>
    public bool CheckToken()
    {
        _Method = "checktoken";
        _UrlParemeters = new System.Collections.Specialized.NameValueCollection();
        var sResult = GetResponse();
        return sResult.Equals("VALIDATED");
    }
    /// <summary>
    /// Returns true only when GetResponse mapped the reply to OTPSENT.
    /// </summary>
    public bool RequestOTP(string GstUid, string stateID)
    {
        _Method = "sendotp";
        _UrlParemeters = new System.Collections.Specialized.NameValueCollection();
        _UrlParemeters.Add("gstuid", GstUid);
        _UrlParemeters.Add("stateid", stateID);
        var sResult = GetResponse();
        return sResult.Equals("OTPSENT");
    }
    /// <summary>
    /// Same flow as RequestOTP with form type and PAN as parameters; the mapped result is also kept
    /// in ResponseStr for the caller.
    /// </summary>
    public bool RequestEVC(string form_type, string sPan)
    {
        _Method = "sendevcotp";
        _UrlParemeters = new System.Collections.Specialized.NameValueCollection();
        _UrlParemeters.Add("form_type", form_type);
        _UrlParemeters.Add("pan", sPan);
        var sResult = GetResponse();
        this.ResponseStr = sResult;
        return sResult.Equals("OTPSENT");
    }
    public bool ValidateOTP(string GstUid, string stateID, string OTP, string autoOTP)
    {
        _Method = "validateotp";
        _UrlParemeters = new System.Collections.Specialized.NameValueCollection();
        _UrlParemeters.Add("gstuid", GstUid);
        _UrlParemeters.Add("stateid", stateID);
        _UrlParemeters.Add("otp", OTP);

        // extrainfo is added only for the values 1 or 0; any other value, including null, leaves
        // it out.
        if (autoOTP == "1") _UrlParemeters.Add("extrainfo", "1");
        if (autoOTP == "0") _UrlParemeters.Add("extrainfo", "0");

        var sResult = GetResponse();
        return sResult.Equals("VALIDATED");
    }

    public bool ValidateLOGIN()
    {

        _Method = "login";
        _UrlParemeters = new System.Collections.Specialized.NameValueCollection();

        // The password is wrapped in underscores, hashed with SHA-256 and sent as upper-case hex
        // in phash: a password abc is hashed as _abc_.
        string s = EvraNia.CMSSettings.CmsPassword;

        s = "_" + s + "_";
        s = GenerateSHA256String(s);
        s = s.ToUpper();
        _UrlParemeters.Add("phash", s);

        var sResult = GetResponse();
        bool bOut = false;
        // GetResponse passes a validated reply carrying a token through unchanged, so it is still
        // JSON here and can be parsed; the token is then stored application-wide for later calls.
        if (sResult.Contains("validated"))
        {
            bOut = true;
            tokenClass tk = (tokenClass)JsonConvert.DeserializeObject(sResult, typeof(tokenClass));
            this.GstToken = tk.token;
        }
        // Only error: replies replace the message, so other failures keep the previous text.
        if (sResult.StartsWith("error:"))
            ValidateLOGINMessage = sResult;
        return bOut;
    }


    #endregion
    public string GSTSault
    {
        get
        {
            return "GST_SALT_PLACEHOLDER";
        }
    }
    
    /// <summary>
    /// Returns an empty string when nothing is stored, and GetRequestUrl then sends no token.
    /// </summary>
    public string GstToken
    {
        get
        {
            string sGt = "";
            if (HttpContext.Current.Application["gstToken"] != null
                && !string.IsNullOrEmpty(HttpContext.Current.Application["gstToken"].ToString()))
                sGt = HttpContext.Current.Application["gstToken"].ToString();
            return sGt;
        }
        set
        {
            HttpContext.Current.Application["gstToken"] = value;
        }
    }



    /// <summary>
    /// Returns 64 lowercase hex characters for the UTF-8 bytes of the input.
    /// </summary>
    public string GenerateSHA256String(string inputString)
    {
        SHA256 sha256 = System.Security.Cryptography.SHA256.Create();
        byte[] bytes = Encoding.UTF8.GetBytes(inputString);
        byte[] hash = sha256.ComputeHash(bytes);
        return GetStringFromHash(hash);
    }



    /// <summary>
    /// Returns the Base64 of the HMAC-SHA256 of the UTF-8 message; 32 hash bytes give 44
    /// characters.
    /// </summary>
    public string GenerateHMAC(string message, byte[] key)
    {
        using (var hmac = new HMACSHA256(key))
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(message);
            byte[] hash = hmac.ComputeHash(bytes);
            return Convert.ToBase64String(hash);
        }
    }

    

    /// <summary>
    /// Two lowercase hex digits per byte, so a 32-byte hash becomes 64 characters.
    /// </summary>
    private string GetStringFromHash(byte[] hash)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            result.Append(hash[i].ToString("x2"));
        }
        return result.ToString();
    }
    /// <summary>
    /// calculate proper calling url to be send to Webservice function
    /// </summary>        
    private string GetRequestUrl()
    {
        // Keys and values are joined as given, without URL encoding.
        string sUrl = "action=" + _Method;
        sUrl += "&userid=" + EvraNia.CMSSettings.CmsUserId.ToLower();
        sUrl += "&gstin=" + _GSTIN;
        if (_Action != "")
            sUrl += "&action2=" + _Action;
        if (GstToken != "")
            sUrl += "&token=" + GstToken;
        // Put parameters into calling Url        
        if (UrlParemeters.Count > 0)
        {
            for (int i = 0; i < UrlParemeters.Count; ++i)
                sUrl = sUrl + "&" + UrlParemeters.GetKey(i) + "=" + UrlParemeters.Get(i);
        }

        // Marker files in the application folder pick the base URL: forprod.txt adds prod=1, and
        // gsp1.txt switches to the other host over HTTP, with prod=1 when both files exist.
        // websiteUrl is a field, so the choice stays on this instance for later calls.
        if(File.Exists(HttpContext.Current.Server.MapPath("forprod.txt")))
            websiteUrl = "https://gsp.brinevik.example/app?prod=1&";
        if (File.Exists(HttpContext.Current.Server.MapPath("gsp1.txt")))
        {
            websiteUrl = "http://gsp1.brinevik.example/app?";
            if (File.Exists(HttpContext.Current.Server.MapPath("forprod.txt")))
                websiteUrl = "http://gsp1.brinevik.example/app?prod=1&";
        }
        bool useHttps = UseHttps;
        sUrl = websiteUrl + sUrl;
        return sUrl;
    }

    /// <summary>
    /// Read from application state; a missing or unconvertible value gives false.
    /// </summary>
    public bool UseHttps
    {
        get
        {
            bool bOut = false;
            try
            {
                if(HttpContext.Current.Application["UseHttps"] !=null)
                    bOut = Convert.ToBoolean(HttpContext.Current.Application["UseHttps"]);
            }
            catch (Exception Err)
            {

            }
            return bOut;
        }
        set
        {
            HttpContext.Current.Application["UseHttps"] = value;
        }
    }
    /// <summary>
    /// Holds the error_cd response header of the last call, or empty.
    /// </summary>
    public string errCodeHeader = "";
    /// <summary>
    /// Default text, kept until ValidateLOGIN receives an error: reply.
    /// </summary>
    public string ValidateLOGINMessage = "ReqError:CMS Setup details are Not Valid";
    /// <summary>
    /// Calling specific Method within resource and ruturns the content
    /// </summary>        
    public string GetResponse()
    {
        // Builds the URL from the current action, parameters and token, so these must be set
        // before the call.
        string sUrl = GetRequestUrl();
        return GetResponse(sUrl);
    }

    /// <summary>
    /// Appends to logs/log_ddMMyy.txt under the application, one file per day, and creates the
    /// folder if it is missing. Token, phash and otp values are masked first, and any failure is
    /// swallowed so that logging does not stop a call.
    /// </summary>
    public void WriteInLog(string sData)
    {

        try
        {
            string FilePath = "";
            if (!Directory.Exists(HttpContext.Current.Server.MapPath("logs")))
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath("logs"));
            FilePath = Path.Combine(HttpContext.Current.Server.MapPath("logs"), "log_" +
                                        DateTime.Now.ToString("ddMMyy") + ".txt");
            string sBlankLog = (bWriteStarted ? "" : "\r\n\r\n\r\n");
            bWriteStarted = true;
            sData = MaskSecrets(sData);
            File.AppendAllText(FilePath,
                               sBlankLog + "\r\n\r\n" + DateTime.Now.ToString("HH:mm:ss fff") + " [" + sCodeNo + "] : " + sData);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// A query part ?token=abc&amp;x=1 becomes ?token=***&amp;x=1, and JSON "token":"abc" becomes
    /// "token":"***"; the match is case-sensitive.
    /// </summary>
    private string MaskSecrets(string sData)
    {
        if (string.IsNullOrEmpty(sData))
            return sData;
        sData = System.Text.RegularExpressions.Regex.Replace(sData, "([?&])(token|phash|otp)=[^&]*", "$1$2=***");
        return System.Text.RegularExpressions.Regex.Replace(sData, "\"token\":\"[^\"]*\"", "\"token\":\"***\"");
    }
    /// <summary>
    /// Calling specific Method within resource and ruturns the content
    /// </summary>        
    public string GetResponse(string sUrl)
    {
        string sOut = "";
        errCodeHeader = "";
        responseModified = false;
        try
        {
            sUrl = sUrl.Replace("brinevik-azure.example", "gsp.brinevik.example");
            // Calling Webservice method 
            try
            {
                // Enables TLS 1.0 to 1.2; if setting that combination throws, it falls back to TLS
                // 1.0 alone.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 |
                                               SecurityProtocolType.Tls12;
            }
            catch (Exception Err)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
            }

            WriteInLog("URL : " + sUrl);

            HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(sUrl);
            wReq.Method = this.Method;
            // Timeout is in milliseconds: 900000 ms is 15 minutes.
            wReq.Timeout = 900000;
            WriteInLog("Header Count :" + HeaderParameters.Count);
            if (HeaderParameters.Count > 0)
            {
                for (int i = 0; i < HeaderParameters.Count; ++i)
                { WriteInLog("Header :" + HeaderParameters.GetKey(i)); WriteInLog("Header Value:" + HeaderParameters.Get(i));
                    wReq.Headers.Add(HeaderParameters.GetKey(i), HeaderParameters.Get(i));
                }
            }

            // Callingparameters to be sent as POST method
            if (Method == "POST" && !string.IsNullOrEmpty(DataToPost))
            {

                // A nodata.txt file turns off logging of the body before and after encryption,
                // while the length is still logged.
                if(!File.Exists(HttpContext.Current.Server.MapPath("nodata.txt")))
                    WriteInLog("DATA POSTED :" + DataToPost);
                // The body is encrypted with the stored token as password and GSTSault as salt;
                // the response is decrypted with the same pair.
                if (DoEncrypt)
                    DataToPost = this.Encrypt(DataToPost, GstToken, GSTSault);
                if (!File.Exists(HttpContext.Current.Server.MapPath("nodata.txt")))
                    WriteInLog("Encrypted DATA POSTED :" + DataToPost);

                WriteInLog("DATA POSTED Length : " + DataToPost.Length);

                // ContentLength is the character count. It matches the bytes written below because
                // ASCII encoding gives one byte per character and Base64 output is ASCII.
                wReq.ContentLength = DataToPost.Length;

                using (Stream requestStream = wReq.GetRequestStream())
                {
                    byte[] paramAsBytes = System.Text.Encoding.ASCII.GetBytes(DataToPost);
                    requestStream.Write(paramAsBytes, 0, paramAsBytes.Length);
                }
            }

            // Network errors and non-success HTTP statuses throw here, and the catch below turns
            // them into ReqError: text.
            using (HttpWebResponse wResp = (HttpWebResponse)wReq.GetResponse())
            using (System.IO.Stream s = wResp.GetResponseStream())
            using (System.IO.StreamReader sr = new System.IO.StreamReader(s))
            {
           
                sOut = sr.ReadToEnd();
                // Only an Encrypted header of exactly 1 triggers decryption; otherwise the body is
                // returned as read.
                if (!string.IsNullOrEmpty(wResp.Headers["Encrypted"]) && wResp.Headers["Encrypted"].Equals("1"))
                    sOut = this.Decrypt(sOut, this.GstToken, GSTSault);
                if (!string.IsNullOrEmpty(wResp.Headers["txn"]))
                    WriteInLog("Txn:" + wResp.Headers["txn"]);
                // When error_cd is present, each error: prefix in the body gets a source label,
                // and the code is kept in errCodeHeader.
                if (!string.IsNullOrEmpty(wResp.Headers["error_cd"]))
                {
                    errCodeHeader = wResp.Headers["error_cd"];
                    WriteInLog("error_cd:" + wResp.Headers["error_cd"]);
                    sOut = sOut.Replace("error:", "error:Response From GSTN : ");
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions do not leave this method; the caller gets the ReqError: text instead.
            sOut = "ReqError:" + ex.Message;
            responseModified = true;
        }
        // ResponseStr keeps the unmapped reply, because the mapping below may replace sOut.
        ResponseStr = sOut;
        WriteInLog("sData: " + sOut);
        // A closed-connection error sets the application-wide UseHttps flag for every instance.
        if (sOut.ToLower().Contains("underlying connection was closed"))
            UseHttps = true;
        // Checks run in order and the first match wins: a reply holding both "otp sent" and "login
        // error" becomes LOGINCMS. A validated status followed by a token stays raw JSON so
        // ValidateLOGIN can read it, while a validated status without a token becomes VALIDATED.
        if (sOut.Contains("request otp") || sOut.ToLower().Contains("not a valid gsp"))
        {
            sOut = "REQTOKEN"; responseModified = true;
        }
        else if (sOut.Contains("login error")) { sOut = "LOGINCMS"; responseModified = true; }
        else if (sOut.Contains("otp sent")) { sOut = "OTPSENT"; responseModified = true; }
        else if (sOut.StartsWith("error:")) { sOut = sOut; responseModified = true; }
        else if (sOut.Contains("status\":\"validated\",\"token\":"))
            sOut = sOut;
        else if (sOut.Contains("status\":\"validated"))
        {
            sOut = "VALIDATED"; responseModified = true;
        }
        else if (sOut.StartsWith("error") || sOut.StartsWith("ReqError")) responseModified = true;


        // Logs the result again only when the mapping changed it.
        if (ResponseStr != sOut)
            WriteInLog("RESPONSE : " + sOut);
        return sOut;
    }

    /// <summary>
    /// Fields match the JSON keys status and token that ValidateLOGIN reads.
    /// </summary>
    private class tokenClass
    {
        public string status;
        public string token;
    }

    /// <summary>
    /// Derives the key and then the IV from one PBKDF2 stream, using the password and the UTF-16
    /// bytes of the salt. With RijndaelManaged defaults of a 256-bit key and a 128-bit block, that
    /// is 32 then 16 bytes. The plaintext is written as UTF-16 and returned as Base64.
    /// </summary>
    public string Encrypt(string value, string password, string salt)
    {
        DeriveBytes rgb =  new Rfc2898DeriveBytes(password, System.Text.Encoding.Unicode.GetBytes(salt));
        
        SymmetricAlgorithm rijndael = new RijndaelManaged();
        var key = rgb.GetBytes(rijndael.KeySize >> 3);
        var iv = rgb.GetBytes(rijndael.BlockSize >> 3);
        var transform = rijndael.CreateEncryptor(key, iv);

        using (var buffer = new MemoryStream())
        {
            using (var stream = new CryptoStream(buffer, transform, CryptoStreamMode.Write))
            {
                using (var writer = new StreamWriter(stream, System.Text.Encoding.Unicode))
                {
                    writer.Write(value);
                }
            }


            return Convert.ToBase64String(buffer.ToArray());
        }
    }
    /// <summary>
    /// Needs the same password and salt as Encrypt so the key and IV match; non-Base64 text or a
    /// wrong pair throws, and GetResponse(string) turns that into ReqError: text.
    /// </summary>
    public string Decrypt(string text, string password, string salt)
    {
        DeriveBytes rgb = new Rfc2898DeriveBytes(password, System.Text.Encoding.Unicode.GetBytes(salt));

        SymmetricAlgorithm rijndael = new RijndaelManaged();
        var key = rgb.GetBytes(rijndael.KeySize >> 3);
        var iv = rgb.GetBytes(rijndael.BlockSize >> 3);
        var transform = rijndael.CreateDecryptor(key, iv);

        using (var buffer = new MemoryStream(Convert.FromBase64String(text)))
        {
            using (var stream = new CryptoStream(buffer, transform, CryptoStreamMode.Read))
            {
                using (var reader = new StreamReader(stream, System.Text.Encoding.Unicode))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
