/*
 * Shared helpers for spreadsheet import code. The class holds the context of one import run: the
 * code number, period, GSTIN and Year. It builds the database connection string from Year and
 * collects row-level validation messages in tblError. It also deletes temporary rows through a
 * stored procedure, turns month names and years into codes or patterns, and maps free-text unit
 * names to unit codes. Unit lookups use units.json plus the dic_unit cache, which keeps its
 * entries for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;
using GSTRJson;

namespace GstReporting
{
    public class Import_comman
    {
        public string codeno = String.Empty;
        public string period = String.Empty;
        public string GSTIN = String.Empty;
        public string _impt = String.Empty;
        /// <summary>
        /// Picks the database in constring(); it stays 0 until a caller assigns it.
        /// </summary>
        public int Year;
        public DataSet Contant_ds = new DataSet();
        /// <summary>
        /// Starts with no columns; inserterror builds its schema the first time it runs.
        /// </summary>
        public DataTable tblError = new DataTable();

        /// <summary>
        /// Matches exactly 15 characters in fixed positions: two digits, five letters, four digits,
        /// one letter, then three single-character classes.
        /// </summary>
        protected Regex regCTIN = new Regex(@"^[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}$");
        /// <summary>
        /// Never assigned in this class; getYearRegx returns a pattern of the kind it can hold.
        /// </summary>
        protected Regex regyear;
        public string[] months = new string[] { "JANUARY", "FEBRUARY", "MARCH", "APRIL", "MAY", "JUNE", "JULY", "AUGUST", "SEPTEMBER", "OCTOBER", "NOVEMBER", "DECEMBER" };
        public RootObject unt_xl = new RootObject();
        /// <summary>
        /// Maps trimmed unit text to a unit code and is seeded with aliases. Lookups are
        /// case-sensitive, and an empty value records an earlier failed lookup.
        /// </summary>
        public Dictionary<string, string> dic_unit = new Dictionary<string, string>();

        protected string constring()
        {
            return new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
        }

        protected void inserterror(string Error_Sheet, string Error_Row, string Error_Msg)
        {
            // The check on the column count rebuilds the table only while it has no schema, so
            // rows already added are kept on later calls.
            if (tblError.Columns.Count <= 0)
            {
                tblError = new DataTable();
                tblError.TableName = "XlError";

                tblError.Columns.Add(new DataColumn("Error_Sheet"));
                tblError.Columns.Add(new DataColumn("Error_Row"));
                tblError.Columns.Add(new DataColumn("Error"));

            }

            // An empty message adds no row, but the call above still creates the schema.
            if (Error_Msg != "")
            {
                DataRow dw = tblError.NewRow();
                dw["Error_Sheet"] = Error_Sheet;
                // Removes "<br/>" markup so the stored message is plain text.
                dw["Error"] = Error_Msg.Replace("<br/>", "");
                dw["Error_Row"] = Error_Row;
                tblError.Rows.Add(dw);
            }

        }

        protected DataTable tempTable()
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(constring()))
            {
                conn.Open();
                try
                {
                    dt = GSTExtLib.Sql.SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand("usp_gst_TDS_TCS_Import", conn)
                    {
                        CommandType = CommandType.StoredProcedure,
                        Parameters = { new SqlParameter("@QryTyp", "tempDelete"), new SqlParameter("@codeno", codeno) },
                        CommandTimeout = 240
                    }));
                }
                catch (Exception ex) { throw new Exception(ex.Message); }
                conn.Close();
            }
            return dt;
        }

        /// <summary>
        /// Turns a month name into a two-digit string, for example "March" to "03". Any name not
        /// listed returns "".
        /// </summary>
        protected string getmonthid(string xlprd)
        {
            string prd = "";

            // The comparison is case-sensitive and uses title case, so "MARCH" from the months
            // array falls through and returns "".
            switch (xlprd)
            {
                case "January":
                    prd = "01";
                    break;
                case "February":
                    prd = "02";
                    break;
                case "March":
                    prd = "03";
                    break;
                case "April":
                    prd = "04";
                    break;
                case "May":
                    prd = "05";
                    break;
                case "June":
                    prd = "06";
                    break;
                case "July":
                    prd = "07";
                    break;
                case "August":
                    prd = "08";
                    break;
                case "September":
                    prd = "09";
                    break;
                case "October":
                    prd = "10";
                    break;
                case "November":
                    prd = "11";
                    break;
                case "December":
                    prd = "12";
                    break;
            }

            return prd;
        }
        /// <summary>
        /// Builds an anchored alternation of every year from 2018 to year. For year 2020 the result
        /// is ^(2018|2019|2020)$.
        /// </summary>
        public Regex getYearRegx(int year)
        {
            string yearlist = "";
            for (int i = 2018; i <= year; i++)
            {
                yearlist += i.ToString() + "|";
            }

            // Drops the trailing "|". When year is below 2018 the list is empty and Substring(0,
            // -1) throws ArgumentOutOfRangeException.
            return (new Regex("^(" + yearlist.Substring(0, yearlist.Length - 1) + ")$"));
        }

        /// <summary>
        /// One entry of units.json: the unit text in Key and its code in Value.
        /// </summary>
        public class Unit
        {
            private string _Key;
            public string Key
            {
                get { return _Key; }
                set { _Key = value; }
            }
            private string _Value;
            public string Value
            {
                get { return _Value; }
                set { _Value = value; }
            }
        }
        /// <summary>
        /// Root shape that units.json is deserialized into. Units holds the list of key/value
        /// pairs.
        /// </summary>
        public class RootObject
        {

            public List<Unit> _Units;
            public List<Unit> Units
            {
                get { return _Units; }
                set { _Units = value; }
            }


        }
        /// <summary>
        /// Reads units.json from the web application path on every call, so it needs
        /// HttpContext.Current. It then adds fixed aliases to dic_unit and resolves the trimmed
        /// text.
        /// </summary>
        public string GetUnitValueByText(string str)
        {

            RootObject obj = new RootObject();
            StreamReader sr = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (sr != null)
            {
                obj = Newtonsoft.Json.JsonConvert.DeserializeObject<RootObject>(sr.ReadToEnd());
                // Some aliases are guarded by ContainsValue. If another key already maps to "BOU",
                // this alias is not added.
                if (!dic_unit.ContainsValue("BOU"))
                {
                    dic_unit.Add("BILLION OF UNITS", "BOU");
                }
                if (!dic_unit.ContainsValue("CAN"))
                {
                    dic_unit.Add("CANS", "CAN");
                }
                if (!dic_unit.ContainsKey("DOZEN"))
                {
                    dic_unit.Add("DOZEN", "DOZ");
                }
                if (!dic_unit.ContainsKey("DOZENS"))
                {
                    dic_unit.Add("DOZENS", "DOZ");
                }
                if (!dic_unit.ContainsKey("DRUMS"))
                {
                    dic_unit.Add("DRUMS", "DRM");
                }
                if (!dic_unit.ContainsKey("DRUM"))
                {
                    dic_unit.Add("DRUM", "DRM");
                }
                if (!dic_unit.ContainsKey("GRAMMES"))
                {
                    dic_unit.Add("GRAMMES", "GMS");
                }
                if (!dic_unit.ContainsKey("GRAMS"))
                {
                    dic_unit.Add("GRAMS", "GMS");
                }
                if (!dic_unit.ContainsKey("LITERS"))
                {
                    dic_unit.Add("LITERS", "LTR");
                }
                if (!dic_unit.ContainsKey("KILOLITER"))
                {
                    dic_unit.Add("KILOLITER", "KLR");
                }
                if (!dic_unit.ContainsValue("SQM"))
                {
                    dic_unit.Add("SQUARE METER", "SQM");
                }
                if (!dic_unit.ContainsKey("CUBIC METER"))
                {
                    dic_unit.Add("CUBIC METER", "CBM");
                }
                if (!dic_unit.ContainsKey("CUBIC METERS"))
                {
                    dic_unit.Add("CUBIC METERS", "CBM");
                }
                if (!dic_unit.ContainsValue("CMS"))
                {
                    dic_unit.Add("CENTIMETER", "CMS");
                }
                if (!dic_unit.ContainsValue("CTN"))
                {
                    dic_unit.Add("CARTON", "CTN");
                }
                
                if (!dic_unit.ContainsValue("CCM"))
                {
                    dic_unit.Add("CUBIC CENTIMETER", "CCM");
                 }

           }
            // Trims before delegating, so cache keys never carry surrounding spaces.
            return GetUnitValueByText(obj, str.Trim());
            

        }
        /// <summary>
        /// Resolves text in a fixed order: first the dic_unit cache, then an exact match on Key
        /// ignoring case, then a match on Value. It caches the outcome and returns "OTH" when
        /// nothing matched.
        /// </summary>
        public string GetUnitValueByText(RootObject obj, string str)
        {
            string unit1 = "";

            // A cache hit returns at once. An empty cached value marks an earlier miss and is
            // reported as "OTH".
            if (dic_unit.ContainsKey(str.Trim()))
            {
                dic_unit.TryGetValue(str.Trim(), out unit1);
                if (unit1 == "")
                {
                    unit1 = "OTH";
                }
                return unit1;
            }

            // Throws NullReferenceException if obj.Units is null.
            foreach (Unit itm in obj.Units)
            {
                if (itm.Key.ToLower() == str.Trim().ToLower())
                {
                    unit1 = itm.Value;
                    break;
                }
            }
            if (unit1 == "")
            {
                if (str.Trim().Length > 0)
                {
                    string nstr = str.Trim();
                    // For text longer than three characters, only the part before the first hyphen
                    // is compared with the unit codes. For example, "KGS-KILOGRAMS" is compared as
                    // "KGS".
                    if (str.Trim().Length > 3)
                    {
                        if (str.Trim().Contains("-"))
                        {
                            nstr = str.Trim().Split('-')[0];
                        }
                    }
                    foreach (Unit itm in obj.Units)
                    {
                        if (itm.Value.ToLower() == nstr.ToLower())
                        {
                            unit1 = itm.Value;
                            break;
                        }
                    }
                }
            }
            // Add cannot collide here because a cached key returned earlier. Storing "" for a miss
            // lets repeat lookups skip the scans.
            dic_unit.Add(str.Trim(), unit1);
            if (unit1 == "")
            {
                unit1 = "OTH";
            }

            return unit1;
        }
    }
}
