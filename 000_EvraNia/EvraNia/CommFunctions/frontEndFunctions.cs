using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace EvraNia.CommFunctions
{
    /// <summary>Helpers of the web front end: amounts in words and query strings passed between pages.</summary>
    public partial class frontEndFunctions
    {
        private static readonly string[] ones = { "", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten",
            "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
        private static readonly string[] tens = { "", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };

        private static string Below100(long n)
        {
            return n < 20 ? ones[n] : (tens[n / 10] + (n % 10 > 0 ? " " + ones[n % 10] : ""));
        }

        /// <summary>Words of a whole number in the Indian system (crore, lakh, thousand, hundred).</summary>
        private static string Words(long n)
        {
            if (n == 0) return "Zero";
            StringBuilder sb = new StringBuilder();
            Action<long, string> part = (v, name) => { if (v > 0) sb.Append(Words(v)).Append(" ").Append(name).Append(" "); };
            part(n / 10000000, "Crore"); n %= 10000000;
            part(n / 100000, "Lakh"); n %= 100000;
            part(n / 1000, "Thousand"); n %= 1000;
            part(n / 100, "Hundred"); n %= 100;
            if (n > 0) sb.Append(Below100(n));
            return sb.ToString().Trim();
        }

        /// <summary>
        /// An amount in words with rupees and paise, e.g. 1250.50 gives
        /// "One Thousand Two Hundred Fifty Rupee And Fifty Paisa"; a negative amount starts with "Minus".
        /// </summary>
        public string RupeeInWords(decimal value)
        {
            string sign = value < 0 ? "Minus " : "";
            value = Math.Abs(Math.Round(value, 2, MidpointRounding.AwayFromZero));
            long rupees = (long)Math.Truncate(value);
            long paise = (long)((value - rupees) * 100);
            return sign + Words(rupees) + " Rupee And " + Words(paise) + " Paisa";
        }

        /// <summary>
        /// Encrypts a query string ("a=1&amp;b=2") for a link to another page: AES with the key from
        /// the appSetting QueryStringKey, in URL-encoded Base64.
        /// </summary>
        public string FQSEncrypt(string queryString)
        {
            string keyText = EvraNia.Function.Function.Setting("QueryStringKey", "EvraNia");
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(keyText));
                aes.IV = new byte[16];
                using (ICryptoTransform t = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(queryString ?? "");
                    return HttpUtility.UrlEncode(Convert.ToBase64String(t.TransformFinalBlock(plain, 0, plain.Length)));
                }
            }
        }
    }
}
