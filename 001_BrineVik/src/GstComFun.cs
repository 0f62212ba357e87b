/*
 * Provides small shared helpers: reading a DataRow field or a JObject property as a trimmed
 * string, fetching the GST state list, refusing script-like upload names, flattening exception
 * messages, and merging form fields from a request body into an existing collection. Each member
 * stands alone, and only the state list delegates to another class.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using GSTExtLib.Utility;
using System.IO;
using System.Collections.Specialized;
using System.Web;
public class GstComFun
{
    public GstComFun()
    {
    }
    public String GetDataRowFieldValue(DataRow datarow, String FieldName)
    {
        String Value = null;
        try
        {
            // String.Concat turns null or DBNull into an empty string, so only a missing column or
            // a null row reaches the catch and gives null.
            Value = String.Concat(datarow[FieldName]).Trim();
        }
        catch
        {
            Value = null;
        }
        return Value;
    }
    public String GetJObjectProperty(JObject jobject, String Property)
    {
        String Value = null;
        try
        {
            // A missing property makes Property return null, so the access throws and the method
            // returns null instead.
            Value = jobject.Property(Property).Value.ToString().Trim();
        }
        catch
        {
            Value = null;
        }
        return Value;
    }

    public DataSet GetGstStateList()
    {
        return Util.GetGstStateList();
    }

    /// <summary>Whether the web server runs a file of this name when it is requested (an upload
    /// of such a type is refused).</summary>
    public static bool IsServerScript(String FileName)
    {
        // Trailing dots and spaces are cut first, so "x.aspx." or "x.aspx " still yields .aspx,
        // and lowercasing makes ".ASPX" match. A null name throws.
        string ext = Path.GetExtension(FileName.TrimEnd('.', ' ')).ToLowerInvariant();
        return Array.IndexOf(new string[] { ".aspx", ".asp", ".ashx", ".asmx", ".ascx", ".asax", ".axd", ".svc", ".config", ".cshtml", ".vbhtml",
            ".master", ".shtml", ".shtm", ".stm", ".cer", ".cdx", ".rem", ".soap", ".xamlx", ".xoml", ".php" }, ext) >= 0;
    }

    public static String SimplifyExceptionMessage(String Message)
    {
        // Every CR and LF is removed, so "a\r\nb" becomes "ab".
        return Message.Replace("\r", "").Replace("\n", "").Replace(Environment.NewLine, "");
    }
    public static void ReadParamsFromStream(Stream stream, ref NameValueCollection collection)
    {
        string body = string.Empty;
        // Disposing the reader also closes the stream, so the caller cannot read it again.
        using (StreamReader reader = new StreamReader(stream))
        {
            body = reader.ReadToEnd();
            reader.Close();
        }
        NameValueCollection parsedCollection = HttpUtility.ParseQueryString(body);
        foreach (string key in parsedCollection.Keys)
        {
            // Keys already in collection win: with a=1 present and a body of a=2&b=3, a stays 1
            // and b=3 is added.
            if (collection[key] == null)
                collection.Add(key, parsedCollection[key]);
        }
    }
}
