using System.Collections.Generic;

namespace Handler
{
    /// <summary>
    /// The GST state list: two-digit state code and state name. GetValue gives the code of a
    /// name, GetText the name of a code; like the other masters (repMaster.Unit) an empty or
    /// unknown input comes back unchanged. The type ("GC" GST code, "c" code) names the code
    /// wanted; both are the same two-digit number.
    /// </summary>
    public static class StateMaster
    {
        static readonly string[,] States = {
            { "01", "Jammu and Kashmir" }, { "02", "Himachal Pradesh" }, { "03", "Punjab" }, { "04", "Chandigarh" },
            { "05", "Uttarakhand" }, { "06", "Haryana" }, { "07", "Delhi" }, { "08", "Rajasthan" },
            { "09", "Uttar Pradesh" }, { "10", "Bihar" }, { "11", "Sikkim" }, { "12", "Arunachal Pradesh" },
            { "13", "Nagaland" }, { "14", "Manipur" }, { "15", "Mizoram" }, { "16", "Tripura" },
            { "17", "Meghalaya" }, { "18", "Assam" }, { "19", "West Bengal" }, { "20", "Jharkhand" },
            { "21", "Odisha" }, { "22", "Chhattisgarh" }, { "23", "Madhya Pradesh" }, { "24", "Gujarat" },
            { "25", "Daman and Diu" }, { "26", "Dadra and Nagar Haveli and Daman and Diu" }, { "27", "Maharashtra" },
            { "29", "Karnataka" }, { "30", "Goa" }, { "31", "Lakshadweep" }, { "32", "Kerala" },
            { "33", "Tamil Nadu" }, { "34", "Puducherry" }, { "35", "Andaman and Nicobar Islands" }, { "36", "Telangana" },
            { "37", "Andhra Pradesh" }, { "38", "Ladakh" }, { "96", "Other Country" }, { "97", "Other Territory" }
        };

        static Dictionary<string, string> byName;

        /// <summary>The state code of a state name (either spelling GSTExtLib knows).</summary>
        public static string GetValue(string Type, string Text)
        {
            if (string.IsNullOrEmpty(Text)) return Text;
            string t = Text.Trim().ToUpper();
            if (byName == null)
            {
                Dictionary<string, string> d = new Dictionary<string, string>();
                for (int i = 0; i < States.GetLength(0); i++) d[States[i, 1].ToUpper()] = States[i, 0];
                byName = d;
            }
            string code;
            if (byName.TryGetValue(t, out code)) return code;
            code = new GSTExtLib.Utility.Util().GetGstStateCodeByStateName(t);
            return code != "" ? code : Text;
        }

        /// <summary>The state name of a state code.</summary>
        public static string GetText(string Type, string Value)
        {
            if (string.IsNullOrEmpty(Value)) return Value;
            string v = Value.Trim().PadLeft(2, '0');
            for (int i = 0; i < States.GetLength(0); i++)
                if (States[i, 0] == v) return States[i, 1];
            return Value;
        }
    }
}
