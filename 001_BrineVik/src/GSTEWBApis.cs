/*
 * Wraps calls to a remote GST / e-way bill gateway that are sent over HTTP as query-string URLs.
 * Each operation sets _Method and _UrlParemeters, and then GetResponse builds the URL from the
 * action, CMS user id, GSTIN, optional action2, the shared token and the parameters. It sends the
 * request and maps known reply texts to short status codes that the boolean methods compare
 * against. POST bodies are encrypted, and replies flagged by an "Encrypted: 1" header are
 * decrypted, with a key derived from the token held in application state, which ValidateLOGIN
 * stores. Every URL, body and reply is appended to a daily log with secret values masked.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.IO;
using System.Net;
using System.Data;
using Newtonsoft.Json;


public class GSTEWBApis
{
    /// <summary>
    /// Shape of the JSON that the login action returns; only token is read, in ValidateLOGIN.
    /// </summary>
    private class tokenClass
    {
        public string status;
        public string token;
    }
    /// <summary>
    /// Raw reply text of the last call (decrypted, or the ReqError text) before status mapping;
    /// GetResponse compares it with the mapped value to decide whether to log the mapped result.
    /// </summary>
    public string ResponseStr = "";
    /// <summary>
    /// Written in brackets on every log line so entries from one caller can be found.
    /// </summary>
    public string sCodeNo = "";
    private NameValueCollection _UrlParemeters;
    private WebHeaderCollection _webHeader;
    /// <summary>
    /// Reset at the start of each GetResponse and set true when the reply was replaced by a status
    /// code, kept but flagged as an error, or produced by a failed request.
    /// </summary>
    public bool responseModified = false;
    /// <summary>
    /// Per instance: the first log write of an instance is preceded by extra blank lines, which
    /// separates its entries from other runs in the shared daily file.
    /// </summary>
    private bool bWriteStarted;

    public WebHeaderCollection WebHeader { get { return _webHeader; } }

    public NameValueCollection UrlParemeters
    {
        get { return _UrlParemeters; }
        // Copies the caller's entries into a new collection, so later edits to the caller's
        // collection do not change this instance's request.
        set { _UrlParemeters = new NameValueCollection(value); }
    }
    /// <summary>
    /// The getter maps the internal action name to an HTTP verb; the named actions such as
    /// "checktoken", "sendotp" and "login" all fall through to GET. The setter turns POST and PUT
    /// into gstr_post (sent as POST), EWAYPOST and EWAYGET into the e-way actions, and anything
    /// else, including "GET", into gstr_get.
    /// </summary>
    public string Method
    {
        get
        {
            if (_Method.ToLower().Equals("gstr_post"))
                return "POST";
            if (_Method.ToLower().Equals("ewb_post"))
                return "POST";
            if (_Method.ToLower().Equals("ewb_get"))
                return "GET";
            return "GET";
        }
        set
        {
            if (value.ToUpper().Equals("POST") || value.ToUpper().Equals("PUT"))
                _Method = "gstr_post";
            else if (value.ToUpper().Equals("EWAYPOST"))
                _Method = "ewb_post";
            else if (value.ToUpper().Equals("EWAYGET"))
                _Method = "ewb_get";
            else
                _Method = "gstr_get";
        }
    }
    /// <summary>
    /// Write-only; when non-empty it is sent as action2 on every URL built afterwards, because
    /// nothing here clears it.
    /// </summary>
    public string Action { set { _Action = value; } }
    public string DataToPost
    {
        get { return _postData; }
        set { _postData = value; }
    }
    /// <summary>
    /// Ends with "&amp;" so GetRequestUrl can append parameters directly; GetRequestUrl switches it
    /// to prod=1 when the marker file exists, and the change stays on the instance.
    /// </summary>
    public string websiteUrl = "https://gsp.example/AppEWB?prod=0&";

    private string _Method = "gstr_get";
    private string _Action = "";
    private string _postData = "";
    private string _GSTIN = string.Empty;
    public string errCodeHeader = "";
    public GSTEWBApis(string GSTIN)
    {
        this._GSTIN = GSTIN;
        _UrlParemeters = new NameValueCollection();
    }

    /// <summary>
    /// Like the other named operations, it overwrites _Method and the parameters, so a Method or
    /// UrlParemeters set earlier is discarded. It returns true only when the reply contained status
    /// validated without a token field, which GetResponse maps to "VALIDATED".
    /// </summary>
    public bool CheckToken()
    {
        _Method = "checktoken";
        _UrlParemeters = new NameValueCollection();
        string res = GetResponse();
        return res.Equals("VALIDATED");

    }
    /// <summary>
    /// True only when the reply contained "otp sent", which GetResponse maps to "OTPSENT".
    /// </summary>
    public bool RequestOTP(string GstUid, string stateID)
    {
        _Method = "sendotp";

        _UrlParemeters = new NameValueCollection();
        _UrlParemeters.Add("gstuid", GstUid);
        _UrlParemeters.Add("stateid", stateID);

        string res = GetResponse();

        return res.Equals("OTPSENT");
    }

    public bool RequestEVC(string form_type, string sPan)
    {
        _Method = "sendevcotp";

        _UrlParemeters = new NameValueCollection();
        _UrlParemeters.Add("form_type", form_type);
        _UrlParemeters.Add("pan", sPan);

        string res = GetResponse();

        return res.Equals("OTPSENT");
    }


    public bool ValidateOTP(string GstUid, string stateID, string OTP)
    {
        _Method = "validateotp";

        _UrlParemeters = new NameValueCollection();
        _UrlParemeters.Add("gstuid", GstUid);
        _UrlParemeters.Add("stateid", stateID);
        _UrlParemeters.Add("otp", OTP);

        string res = GetResponse();

        return res.Equals("VALIDATED");
    }

    public bool ValidateGSTLOGIN(string GstUid, string password)
    {
        _Method = "validateuser";
        _UrlParemeters = new NameValueCollection();
        _UrlParemeters.Add("uid", GstUid);
        // Callers pass the password URL-encoded (Session["GSTEWBPWD"]); GetRequestUrl encodes it.
        _UrlParemeters.Add("password", HttpUtility.UrlDecode(password));
        string res = GetResponse();
        return res.Equals("VALIDATED");
    }

    public bool ValidateLOGIN()
    {
        _Method = "login";
        _UrlParemeters = new NameValueCollection();
        // phash is built by wrapping the CMS password in underscores, hashing it with SHA-256 and
        // upper-casing the hex: "abc" becomes "_abc_" and then 64 upper-case hex characters.
        string cmspass = EvraNia.CMSSettings.CmsPassword;
        cmspass = "_" + cmspass + "_";
        cmspass = GenerateSHA256String(cmspass); ;
        cmspass = cmspass.ToUpper();
        _UrlParemeters.Add("phash", cmspass);

        string res = GetResponse();
        bool bRes = false;
        // Contains is case-sensitive. A reply with status validated and a token is left as raw
        // JSON by GetResponse, so it matches and deserializes. A reply without a token becomes
        // "VALIDATED", which does not match, so the method returns false.
        if (res.Contains("validated"))
        {
            bRes = true;
            tokenClass returnClass = (GSTEWBApis.tokenClass)JsonConvert.DeserializeObject(res, typeof(GSTEWBApis.tokenClass));
            // Stored in application state, so every instance and request in the application uses
            // this token for URLs and encryption.
            GstToken = returnClass.token;
        }
        return bRes;
    }

    public string GSTSault
    {
        get { return "(salt-placeholder)"; }
    }
    /// <summary>
    /// Read from application state on each access; it yields an empty string when no token is
    /// stored or the stored value is empty, and GetRequestUrl then sends no token parameter.
    /// </summary>
    public string GstToken
    {
        get
        {
            string tkn = "";
            if (HttpContext.Current.Application["gstEwbToken"] != null && !string.IsNullOrEmpty(HttpContext.Current.Application["gstEwbToken"].ToString()))
                tkn = HttpContext.Current.Application["gstEwbToken"].ToString();
            return tkn;
        }
        set
        {
            HttpContext.Current.Application["gstEwbToken"] = value;
        }
    }
    /// <summary>
    /// Returns the digest as 64 lower-case hex characters built by GetStringFromHash.
    /// </summary>
    public string GenerateSHA256String(string inputString)
    {
        System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create();
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(inputString);
        byte[] hash = sha256.ComputeHash(bytes);
        return GetStringFromHash(hash);
    }

    /// <summary>
    /// Returns the Base64 text of an HMAC-SHA256 over the UTF-8 bytes of message.
    /// </summary>
    public string GenerateHMAC(string message, byte[] key)
    {
        using (var hmac = new System.Security.Cryptography.HMACSHA256(key))
        {
            byte[] messageBytes = System.Text.Encoding.UTF8.GetBytes(message);
            var hashBytes = hmac.ComputeHash(messageBytes);
            return Convert.ToBase64String(hashBytes);
        }
    }
    private string GetStringFromHash(byte[] hash)
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // "x2" gives two lower-case hex digits per byte and keeps the leading zero, so 0x0A
            // becomes "0a".
            result.Append(hash[i].ToString("x2"));
        }

        return result.ToString();
    }
    /// <summary>
    /// Parameter order is fixed: action, userid, gstin, optional action2, optional token, then the
    /// collection entries. Only the collection keys and values go through Uri.EscapeDataString,
    /// with null mapped to an empty string; for example, gstuid "a b" becomes "&amp;gstuid=a%20b".
    /// </summary>
    private string GetRequestUrl()
    {
        string url = "action=" + _Method;
        url += "&userid=" + EvraNia.CMSSettings.CmsUserId.ToLower();
        url += "&gstin=" + _GSTIN;
        if (_Action != "")
            url += "&action2=" + _Action;

        if (GstToken != "")
            url += "&" + "token=" + GstToken;

        if (UrlParemeters.Count > 0)
        {
            for (int i = 0; i < UrlParemeters.Count; i++)
            {
                url += "&" + Uri.EscapeDataString(UrlParemeters.GetKey(i) ?? "") + "=" + Uri.EscapeDataString(UrlParemeters.Get(i) ?? "");
            }
        }
        // The marker file is checked on every call, and MapPath resolves it relative to the
        // current request.
        if (File.Exists(HttpContext.Current.Server.MapPath("forprod.txt")))
            websiteUrl = "https://gsp.example/AppEWB?prod=1&";
        url = websiteUrl + url;
        return url;
    }

    /// <summary>
    /// Application-wide flag; a missing value, or one that cannot be converted to bool, reads as
    /// false. GetResponse sets it when a reply reports a closed connection.
    /// </summary>
    public bool UseHttps
    {
        get
        {
            bool res = false;
            try
            {
                if (HttpContext.Current.Application["UseHttps"] != null)
                    res = Convert.ToBoolean(HttpContext.Current.Application["UseHttps"]);
            }
            catch (Exception ex)
            {

            }
            return res;
        }
        set
        {
            HttpContext.Current.Application["UseHttps"] = value;
        }
    }

    public string GetResponse()
    {
        string url = GetRequestUrl();
        return GetResponse(url);
    }
    /// <summary>
    /// Replaces the value of a token, password, phash or otp query parameter, up to the next
    /// "&amp;", with ***, and does the same for a JSON "token" string value. For example,
    /// "?a=1&amp;token=xyz&amp;b=2" becomes "?a=1&amp;token=***&amp;b=2".
    /// </summary>
    private static string MaskSecrets(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        text = System.Text.RegularExpressions.Regex.Replace(text, "([?&](?:token|password|phash|otp)=)[^&]*", "$1***", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        text = System.Text.RegularExpressions.Regex.Replace(text, "(\"token\"\\s*:\\s*\")[^\"]*", "$1***", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        return text;
    }
    /// <summary>
    /// Appends to ewblogs/log_ddMMyy.txt, one file per day, and creates the folder when it is
    /// absent. All exceptions are swallowed, so a logging failure never stops a request.
    /// </summary>
    public void WriteInLog(string sData)
    {
        try
        {
            sData = MaskSecrets(sData);
            if (!Directory.Exists(HttpContext.Current.Server.MapPath("ewblogs")))
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath("ewblogs"));
            var path = Path.Combine(HttpContext.Current.Server.MapPath("ewblogs"),
                               "log_" + DateTime.Now.ToString("ddMMyy") + ".txt");
            string s = "";
            if (!bWriteStarted)
                s = "\r\n\r\n\r\n";
            bWriteStarted = true;
            File.AppendAllText(path, s + "\r\n\r\n" + DateTime.Now.ToString("HH:mm:ss fff") + " [" + sCodeNo + "] : " + sData);
        }
        catch (Exception ex)
        {
        }
    }
    /// <summary>
    /// Sends sUrl, decrypts and inspects the reply headers, and then maps the reply text to a
    /// status code. Every exception becomes a "ReqError:" string instead of propagating.
    /// </summary>
    public string GetResponse(string sUrl)
    {
        try
        {
            // TLS 1.1 or 1.2 are the most secure options depending on your OS
            System.Net.ServicePointManager.SecurityProtocol =
                System.Net.SecurityProtocolType.Tls |
                System.Net.SecurityProtocolType.Tls11 |
                System.Net.SecurityProtocolType.Tls12;
        }
        catch (Exception ex)
        {
            // TLS 1.1 or 1.2 aren't available so just use TLS
            System.Net.ServicePointManager.SecurityProtocol =
                System.Net.SecurityProtocolType.Tls;
        }
        string sData = "";
        errCodeHeader = "";
        responseModified = false;
        try
        {
            // A marker file redirects requests by rewriting the host name in the URL.
            if (File.Exists(HttpContext.Current.Server.MapPath("forbrinevik1.txt")))
                sUrl = sUrl.Replace("brinevik.azurewebsites", "brinevik1.azurewebsites");
            WriteInLog("URL : " + sUrl);
            HttpWebRequest _Request = (HttpWebRequest)(WebRequest.Create(sUrl));
            _Request.Method = Method;
            if (this.Method == "POST" && !string.IsNullOrEmpty(DataToPost))
            {
                WriteInLog("DATA POSTED :" + DataToPost);
                // DataToPost is overwritten with its encrypted form, so a second GetResponse on
                // the same instance without resetting it would encrypt the already encrypted text.
                DataToPost = Encrypt(DataToPost, GstToken, GSTSault);
                WriteInLog("Encrypted DATA POSTED :" + DataToPost);
                // The string length equals the byte count because Base64 output is ASCII.
                _Request.ContentLength = DataToPost.Length;
                using (Stream webStream = _Request.GetRequestStream())
                {
                    byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(DataToPost);
                    webStream.Write(postBytes, 0, postBytes.Length);
                }
            }

            using (HttpWebResponse _Response = (HttpWebResponse)(_Request.GetResponse()))
            using (Stream strem = _Response.GetResponseStream())
            using (StreamReader reader = new StreamReader(strem))
            {
                _webHeader = _Response.Headers;
                sData = reader.ReadToEnd();
                // Decrypts only when the header is exactly "1", using the same token and salt that
                // Encrypt uses.
                if (!string.IsNullOrEmpty(_Response.Headers["Encrypted"]) && _Response.Headers["Encrypted"].Equals("1"))
                    sData = Decrypt(sData, GstToken, GSTSault);
                if (!string.IsNullOrEmpty(_Response.Headers["txn"]))
                    WriteInLog("Txn:" + _Response.Headers["txn"]);
                if (!string.IsNullOrEmpty(_Response.Headers["error"]))
                {
                    errCodeHeader = _Response.Headers["error"];
                    WriteInLog("error_cd:" + _Response.Headers["error"]);
                }
            }
        }
        catch (Exception ex)
        {
            // Non-success HTTP statuses raise WebException from GetResponse, so they land here
            // together with network and decryption failures.
            sData = "ReqError:" + ex.Message;
            responseModified = true;
        }
        ResponseStr = sData;
        WriteInLog("sData: " + sData);
        if (sData.ToLower().Contains("underlying connection was closed"))
        {
            UseHttps = true;
        }
        // The first matching branch wins; for example, a reply containing both "login error" and
        // "otp sent" maps to LOGINCMS. The validated-with-token check has to come before the plain
        // validated check so that the login JSON reaches ValidateLOGIN unchanged.
        if (sData.Contains("request otp") || sData.ToLower().Contains("not a valid gsp"))
        {
            sData = "REQTOKEN";
            responseModified = true;
        }
        else if (sData.Contains("login error"))
        {
            sData = "LOGINCMS";
            responseModified = true;
        }
        else if (sData.Contains("request auth"))
        {
            sData = "EWBLOGIN";
            responseModified = true;
        }
        else if (sData.Contains("otp sent"))
        {
            sData = "OTPSENT";
            responseModified = true;
        }
        else if (sData.StartsWith("error:"))
        {
            // Replies starting with "error:" are returned as they are but flagged as modified.
            sData = sData;
            responseModified = true;
        }
        else if (sData.Contains("status\":\"validated\",\"token\":"))
            sData = sData;
        else if (sData.Contains("status\":\"validated"))
        {
            sData = "VALIDATED";
            responseModified = true;
        }

        else if (sData.StartsWith("error") || sData.StartsWith("ReqError"))
            responseModified = true;
        // Logs the mapped value only when it differs from the raw reply that was already logged.
        if (ResponseStr != sData)
            WriteInLog("RESPONSE : " + sData);
        return sData;
    }

    
     

    /// <summary>
    /// The key and the IV both come from one Rfc2898DeriveBytes stream over the password (the
    /// token) and the UTF-16 bytes of the salt. RijndaelManaged defaults give KeySize 256 &gt;&gt;
    /// 3 = 32 key bytes and BlockSize 128 &gt;&gt; 3 = 16 IV bytes. The text is written as UTF-16
    /// and returned as Base64.
    /// </summary>
    public string Encrypt(string value, string password, string salt)
    {
        System.Security.Cryptography.DeriveBytes rfc2898 
            = new System.Security.Cryptography.Rfc2898DeriveBytes(password, System.Text.Encoding.Unicode.GetBytes(salt));
        System.Security.Cryptography.SymmetricAlgorithm rm 
            = new System.Security.Cryptography.RijndaelManaged();
      
        byte[] key = rfc2898.GetBytes(rm.KeySize >> 3);
        byte[] iv = rfc2898.GetBytes(rm.BlockSize >> 3);
        System.Security.Cryptography.ICryptoTransform transform = rm.CreateEncryptor(key, iv);
        using (MemoryStream buffer = new MemoryStream())
        {
            using (System.Security.Cryptography.CryptoStream stream 
                = new System.Security.Cryptography.CryptoStream(buffer, transform, System.Security.Cryptography.CryptoStreamMode.Write))
            {
                using (StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.Unicode))
                {
                    writer.Write(value);
                }   
            }
            // ToArray is read after the CryptoStream is disposed, because disposing it writes the
            // final padded block to the buffer.
            return Convert.ToBase64String(buffer.ToArray());
        }
    }

    /// <summary>
    /// Mirrors Encrypt and needs the same password and salt to recover the text. Input that is not
    /// Base64 throws, and inside GetResponse that exception becomes a ReqError reply.
    /// </summary>
    public string Decrypt(string text, string password, string salt)
    {
        System.Security.Cryptography.DeriveBytes rfc2898 
            = new System.Security.Cryptography.Rfc2898DeriveBytes(password, System.Text.Encoding.Unicode.GetBytes(salt));
        System.Security.Cryptography.SymmetricAlgorithm rm 
            = new System.Security.Cryptography.RijndaelManaged();
      
        byte[] key = rfc2898.GetBytes(rm.KeySize >> 3);
        byte[] iv = rfc2898.GetBytes(rm.BlockSize >> 3);
        System.Security.Cryptography.ICryptoTransform transform = rm.CreateDecryptor(key, iv);
        using (MemoryStream buffer = 
         new MemoryStream(Convert.FromBase64String(text))) 
        {
            using (System.Security.Cryptography.CryptoStream stream 
             = new System.Security.Cryptography.CryptoStream(buffer, transform, System.Security.Cryptography.CryptoStreamMode.Read))
            {
                using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.Unicode))
                {
                    return reader.ReadToEnd();
                }   
            }
        }
    }
 
}
