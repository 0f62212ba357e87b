using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Handler
{
    /// <summary>
    /// The state of the request being handled (posted values, company code, financial year,
    /// response) and the helpers the controllers share. The page or service that takes the
    /// request sets nvc, codeno and Finyear and reads Resp after the controller has run.
    /// </summary>
    public class HandlerCommon
    {
        public static NameValueCollection nvc = new NameValueCollection();
        public static string codeno = "";
        public static int Finyear;
        public static int Period;
        public static Responses Resp = new Responses();

        static readonly string[] DateFormats = {
            "dd/MM/yyyy", "dd-MM-yyyy", "dd-MMM-yyyy", "dd/MMM/yyyy", "dd.MM.yyyy", "yyyy-MM-dd",
            "dd/MM/yyyy HH:mm:ss", "dd-MM-yyyy HH:mm:ss", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss",
            "dd/MM/yyyy hh:mm:ss tt", "dd-MM-yyyy hh:mm:ss tt", "MM/dd/yyyy hh:mm:ss tt", "d/M/yyyy", "d-M-yyyy", "yyyyMMdd"
        };

        /// <summary>The request body sent as JSON.</summary>
        public static JObject PostJson
        {
            get
            {
                HttpRequest req = HttpContext.Current.Request;
                req.InputStream.Position = 0;
                using (StreamReader sr = new StreamReader(req.InputStream))
                {
                    return JObject.Parse(sr.ReadToEnd());
                }
            }
        }

        /// <summary>True for null, DBNull, a JSON null and an empty or blank text.</summary>
        public static bool IsNullOrEmpty(object value)
        {
            if (value == null || value == DBNull.Value) return true;
            JToken tk = value as JToken;
            if (tk != null)
            {
                if (tk.Type == JTokenType.Null || tk.Type == JTokenType.Undefined) return true;
                if (tk.Type == JTokenType.String) return string.IsNullOrWhiteSpace(tk.ToString());
                return false;
            }
            return string.IsNullOrWhiteSpace(value.ToString());
        }

        /// <summary>
        /// The text of property Name of JO; "" when it is missing or null, or null then when
        /// NullIfMissing is set.
        /// </summary>
        public static string JOVal(JObject JO, string Name, bool NullIfMissing = false)
        {
            JToken tk = JO == null ? null : JO[Name];
            if (tk == null || tk.Type == JTokenType.Null) return NullIfMissing ? null : "";
            return tk.ToString();
        }

        /// <summary>The first object of the list whose property Name holds Value, else null.</summary>
        public static JObject SearchListFristObject(JArray list, string Name, string Value)
        {
            if (list == null) return null;
            foreach (JToken tk in list)
            {
                JObject jo = tk as JObject;
                if (jo != null && jo[Name] != null && jo[Name].ToString() == Value) return jo;
            }
            return null;
        }

        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static string SerializeObject(object value, NullValueHandling nullValueHandling)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings { NullValueHandling = nullValueHandling });
        }

        /// <summary>Reads a date in the forms the portal, the pages and the database give.</summary>
        public static bool TryParseDateTime(string value, out DateTime result)
        {
            result = DateTime.MinValue;
            if (string.IsNullOrWhiteSpace(value)) return false;
            value = value.Trim();
            if (DateTime.TryParseExact(value, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)) return true;
            return DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out result)
                || DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
        }

        /// <summary>The date written in Format; "" for none, the text itself when it is no date.</summary>
        public static string GetDateFormat(string value, string Format)
        {
            DateTime dt;
            if (string.IsNullOrWhiteSpace(value)) return "";
            if (TryParseDateTime(value, out dt)) return dt.ToString(Format, CultureInfo.InvariantCulture);
            return value;
        }

        /// <summary>Adds each public property and field of obj to cmd as @Name (null as DBNull).</summary>
        public static void ClassToSQlParemeter(object obj, ref SqlCommand cmd)
        {
            if (obj == null) return;
            foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
                AddParameter(cmd, p.Name, p.GetValue(obj, null));
            }
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                AddParameter(cmd, f.Name, f.GetValue(obj));
            }
        }

        /// <summary>Sends the JSON text to the browser as a file of that name.</summary>
        public static void CreateJsonfile(string FileName, string json)
        {
            HttpResponse res = HttpContext.Current.Response;
            res.Clear();
            res.ContentType = "application/json";
            res.AddHeader("Content-Disposition", "attachment; filename=\"" + FileName + "\"");
            res.Write(json);
            res.Flush();
            res.End();
        }

        /// <summary>Packs the files (by their own names) into a new zip archive.</summary>
        public static void CreateZipFile(string[] files, string zipFile)
        {
            if (File.Exists(zipFile)) File.Delete(zipFile);
            using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = ICSharpCode.SharpZipLib.Zip.ZipFile.Create(zipFile))
            {
                zip.BeginUpdate();
                foreach (string f in files) zip.Add(f, Path.GetFileName(f));
                zip.CommitUpdate();
            }
        }

        static void AddParameter(SqlCommand cmd, string name, object value)
        {
            string pname = "@" + name;
            if (cmd.Parameters.Contains(pname)) return;
            cmd.Parameters.AddWithValue(pname, value ?? DBNull.Value);
        }
    }
}
