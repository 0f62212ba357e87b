/*
 * Holds the shared state and helpers for importing GST return data in an ASP.NET application:
 * per-import settings, validation regexes, unit and state lookup caches, and an error table that
 * callers fill through inserterror or inserterror_tallyaddon. The constructor reads units.json
 * from the web root and seeds dic_unit, so it needs a live HttpContext. GetUnitValueByText and
 * getgststatebyName then resolve text and remember each answer in dic_unit and dic_statebyName;
 * the state lookup loads tbl_gst_tmp_stateMaster into tblstate once per instance. getendstartdate
 * turns a period code and year into _periodStartDate and _periodEndDate, using the same codes that
 * getmontName_short labels. setPropionatevalues_new finds vouchers whose row taxes differ from
 * their *_Tally totals and hands each one to ProptionateByVoucherid, which rescales the row
 * amounts with checkDec.
 */
using EvraNia.CommFunctions;
using EvraNia.Function;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;

namespace GSTRJson
{
    public class Import_comman
    {
        #region < DATA MEMBERS >
        /// <summary>
        /// Static and read per call from the session key "GatewayId" through Convert.ToInt16, so a
        /// value that is not numeric throws FormatException. It falls back to 16 when there is no
        /// current request or the key is absent.
        /// </summary>
        public static int DBID
        {
            get
            {
                if (HttpContext.Current != null)
                {
                    if (HttpContext.Current.Session["GatewayId"] != null)
                    {
                        return Convert.ToInt16(HttpContext.Current.Session["GatewayId"]);
                    }
                    else { return 16; }
                }
                else
                {
                    return 16;
                }
            }
        }
        public string codeno = string.Empty;
        public string ContantJson = string.Empty;
        public string period = string.Empty;
        public string GSTIN = string.Empty;
        public int baranchId;
        public int Year;
        public string constr = string.Empty;
        /// <summary>
        /// Kept as the string "N" rather than a bool.
        /// </summary>
        public string CallFromTallyAddon = ("N");
        /// <summary>
        /// Set only by getendstartdate; the start is at 00:00:00 and the end at 23:59:59, so a
        /// range check with both bounds inclusive takes in the whole last day.
        /// </summary>
        public DateTime _periodStartDate;
        public DateTime _periodEndDate;
        public DateTime _gstStartDate;

        /// <summary>
        /// Cache for getgststatebyName, keyed by the caller's original text. A value is
        /// "Name~Num~Chr", or "" when the text did not resolve, so misses are also served from the
        /// cache.
        /// </summary>
        public Dictionary<string, string> dic_statebyName = new Dictionary<string, string>();
        public Dictionary<string, string> dic_statenamebycode = new Dictionary<string, string>();
        /// <summary>
        /// Cache for GetUnitValueByText, keyed by the trimmed text, with case-sensitive keys. The
        /// constructor seeds fixed mappings here, and these win over units.json because the cache
        /// is checked first.
        /// </summary>
        public Dictionary<string, string> dic_unit = new Dictionary<string, string>();

        /// <summary>
        /// Filled from tbl_gst_tmp_stateMaster on the first getgststatebyName call that misses the
        /// cache; it stays filled for the life of the instance.
        /// </summary>
        DataTable tblstate = new DataTable();

        #endregion

        #region< json root obj >

        /// <summary>
        /// Replaced in the constructor by the Units list read from units.json; GetUnitValueByText
        /// is given this object.
        /// </summary>
        public UnitRootObject unt_xl = new UnitRootObject();
        public int lpi;
        public string isNilToB2cs = string.Empty;
        /// <summary>
        /// Starts with no columns. Whichever of the two error writers runs first builds its own
        /// schema, and after that both write rows into that same table.
        /// </summary>
        public DataTable tblError = new DataTable();
        #endregion

        #region < PROTECTED MEMBERS >

        /// <summary>
        /// Writes one row of sheet, row and message. An empty Error_Msg adds no row, though the
        /// table is still set up if it had no columns. If inserterror_tallyaddon built the table
        /// first, the "Error_Row" column does not exist and setting it throws.
        /// </summary>
        protected void inserterror(string Error_Sheet, string Error_Row, string Error_Msg)
        {
            if (tblError.Columns.Count <= 0)
            {
                tblError = new DataTable();
                tblError.TableName = "XlError";
                tblError.Columns.Add(new DataColumn("Error_Sheet"));
                tblError.Columns.Add(new DataColumn("Error_Row"));
                tblError.Columns.Add(new DataColumn("Error"));
            }
            if (Error_Msg != "")
            {
                DataRow dr = tblError.NewRow();
                dr["Error_Sheet"] = Error_Sheet;
                dr["Error"] = Error_Msg;
                dr["Error_Row"] = Error_Row;
                tblError.Rows.Add(dr);
            }
        }

        protected void inserterror_tallyaddon(string Error_Sheet, string Error_Msg, string GSTIN, string Inum,
            string idt, string type)
        {
            // Forwards with an empty cname, so rows from this overload carry "" in that column.
            inserterror_tallyaddon(Error_Sheet, Error_Msg, GSTIN, Inum, idt, type, "");
        }


        protected void inserterror_tallyaddon(string Error_Sheet, string Error_Msg, string GSTIN, string Inum,
            string idt, string type, string cname)
        {
            // This schema has no Error_Row column; an earlier inserterror call would already have
            // fixed the table with a different set of columns.
            if (tblError.Columns.Count <= 0)
            {
                tblError = new DataTable();
                tblError.TableName = "XlError";
                tblError.Columns.Add(new DataColumn("Error_Sheet"));
                tblError.Columns.Add(new DataColumn("Error"));
                tblError.Columns.Add(new DataColumn("GSTIN"));
                tblError.Columns.Add(new DataColumn("Inum"));
                tblError.Columns.Add(new DataColumn("idt"));
                tblError.Columns.Add(new DataColumn("type"));
                tblError.Columns.Add(new DataColumn("cname"));
            }
            if (Error_Msg != "")
            {
                if (string.IsNullOrEmpty(cname))
                {
                    cname = "";
                }
                // GSTIN, Inum and idt are turned from null into "" so the row holds empty text
                // instead of DBNull. type is written as it came in.
                if (GSTIN == null) { GSTIN = ""; }
                if (Inum == null) { Inum = ""; }
                if (idt == null) { idt = ""; }
                if (cname == null) { cname = ""; }
                DataRow dr = tblError.NewRow();
                dr["Error_Sheet"] = Error_Sheet;
                dr["Error"] = Error_Msg;
                dr["GSTIN"] = GSTIN;
                dr["Inum"] = Inum;
                dr["idt"] = idt;
                dr["type"] = type;
                dr["cname"] = cname;
                tblError.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Both strings are parsed with Convert.ToDateTime under the current culture. The result is
        /// dt1 minus dt2 in days, so it is positive when dt1 is later. Convert.ToInt32 rounds any
        /// fraction to the nearest even whole number, so a gap of 2.5 days returns 2.
        /// </summary>
        protected int compairDate(string dt1, string dt2)
        {
            TimeSpan ts = Convert.ToDateTime(dt1).Subtract(Convert.ToDateTime(dt2));
            return Convert.ToInt32(ts.TotalDays);
        }

        /// <summary>
        /// Reads units.json, which must deserialize as a DataSet, and returns its first table.
        /// </summary>
        protected DataTable GetUnit()
        {
            // Needs HttpContext.Current, because the file path is resolved against the web
            // application root.
            string Path1 = (HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + "units.json"));
            string ejson1;
            using (StreamReader sr1 = new StreamReader(Path1))
                ejson1 = sr1.ReadToEnd();
            DataTable dt_units = JsonConvert.DeserializeObject<DataSet>(ejson1).Tables[0];
            return dt_units;
        }

        /// <summary>
        /// Only checks that the text starts with a digit; anything may follow.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regexdecimal = new System.Text.RegularExpressions.Regex(@"^\d");
        /// <summary>
        /// Matches dd-MM-yyyy with a check of each day against its month. Days 01 to 28 pass for
        /// any month. Day 29 passes for any month except 02, or for 02 when the last two digits of
        /// the year are a multiple of 4 (except 00) or the century is a multiple of 4 with 00 after
        /// it. Day 30 passes for any month but 02, and day 31 only for months 01, 03, 05, 07, 08,
        /// 10 and 12. So 29-02 passes with year 2000 but fails with 1900.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regnonEmptydate = new System.Text.RegularExpressions.Regex
            (@"^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$");
        /// <summary>
        /// Fifteen characters: 2 digits, 5 letters, 4 digits, 1 letter, one of 1-9 or a letter,
        /// then Z, 1-9 or A-J, then any letter or digit. Letters may be of either case.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regGSTIN =
            new System.Text.RegularExpressions.Regex(@"^[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}$");
        /// <summary>
        /// Same layout as regGSTIN, except that the fourteenth character must be an uppercase C. It
        /// has no anchors, so IsMatch also succeeds when the pattern is found inside a longer
        /// string.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regetin =
            new System.Text.RegularExpressions.Regex(@"[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[C]{1}[0-9a-zA-Z]{1}");

        /// <summary>
        /// Fifteen characters: 4 digits, 3 uppercase letters, 5 digits, then 3 uppercase letters or
        /// digits.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regUIN =
            new System.Text.RegularExpressions.Regex(@"^[0-9]{4}[A-Z]{3}[0-9]{5}[A-Z0-9]{3}$");
        /// <summary>
        /// Fifteen characters: 2 digits, 4 uppercase letters, 5 digits, 1 uppercase letter, then 3
        /// uppercase letters or digits.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regTan =
            new System.Text.RegularExpressions.Regex(@"^[0-9]{2}[A-Z]{4}[0-9]{5}[A-Z]{1}[A-Z0-9]{3}$");

        /// <summary>
        /// One or more letters, digits, hyphens or slashes; spaces and every other character fail.
        /// </summary>
        protected System.Text.RegularExpressions.Regex reginum =
            new System.Text.RegularExpressions.Regex(@"^[a-zA-Z0-9-/]+$");
        protected System.Text.RegularExpressions.Regex regsbpcode =
            new System.Text.RegularExpressions.Regex(@"^[a-zA-Z0-9]+$");
        /// <summary>
        /// Because of the star, an empty string also matches; any other character fails.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regnonEmptyString =
            new System.Text.RegularExpressions.Regex(@"^[a-zA-Z0-9]*$");
        /// <summary>
        /// Two-digit codes 01 to 39, plus 97; a single digit such as "7" fails because the leading
        /// zero is required.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regpos =
            new System.Text.RegularExpressions.Regex(@"^(3[0-9]|[12][0-9]|0[1-9]|97)$");
        /// <summary>
        /// The verbatim string keeps the backslashes literally, so "\d" is the digit class
        /// here.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regfp =
            new System.Text.RegularExpressions.Regex(@"^((0[1-9]|1[012])((19|20)\d\d))$");
        /// <summary>
        /// The same pattern as regGSTIN.
        /// </summary>
        protected System.Text.RegularExpressions.Regex regCTIN =
            new System.Text.RegularExpressions.Regex(@"^[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}$");
        #endregion

        #region < OPERATIONS >

        /// <summary>
        /// Builds the list of file-type entries, each a dictionary with "fT" and "caption". Form
        /// "3" gives both GSTR-1 and GSTR-2 when _for is "common". Otherwise it gives GSTR-1 only
        /// when supply_type is "out", and GSTR-2 for any other supply_type. Forms "4", "7", "8" and
        /// "EWB" each give one entry, and any other formType gives an empty list.
        /// </summary>
        public List<Dictionary<string, string>> Jsonpage(string formType, string _for, string supply_type)
        {
            Dictionary<string, string> dict;
            List<Dictionary<string, string>> lst = new List<Dictionary<string, string>>();
            switch (formType)
            {
                case "3":
                    dict = new Dictionary<string, string>();
                    if (_for == "common")
                    {
                        dict = new Dictionary<string, string>();
                        dict.Add("fT", "1");
                        dict.Add("caption", "GSTR-1(Outward Supplies) :");
                        lst.Add(dict);
                        dict = new Dictionary<string, string>();
                        dict.Add("fT", "2");
                        dict.Add("caption", "GSTR-2(Inward Supplies) :");
                        lst.Add(dict);
                    }
                    else
                    {
                        if (supply_type == "out")
                        {
                            dict = new Dictionary<string, string>();
                            dict.Add("fT", "1");
                            dict.Add("caption", "GSTR-1(Outward Supplies) :");
                            lst.Add(dict);
                        }
                        else
                        {
                            dict = new Dictionary<string, string>();
                            dict.Add("fT", "2");
                            dict.Add("caption", "GSTR-2(Inward Supplies) :");
                            lst.Add(dict);
                        }
                    }
                    break;
                case "4":
                    dict = new Dictionary<string, string>();
                    dict.Add("fT", "4");
                    dict.Add("caption", "GSTR-4(Composition) :");
                    lst.Add(dict);
                    break;
                case "7":
                    dict = new Dictionary<string, string>();
                    dict.Add("fT", "7");
                    dict.Add("caption", "GSTR-7(Tax Deductor) :");
                    lst.Add(dict);
                    break;
                case "8":
                    dict = new Dictionary<string, string>();
                    dict.Add("fT", "8");
                    dict.Add("caption", "GSTR-8(Tax Collector) :");
                    lst.Add(dict);
                    break;
                case "EWB":
                    dict = new Dictionary<string, string>();
                    dict.Add("fT", "EWB");
                    dict.Add("caption", "E-way Bill Json Import :");
                    lst.Add(dict);
                    break;
                default:
                    break;
            }
            return lst;
        }

        /// <summary>
        /// Returns "" when the text matches the GSTIN, UIN or TAN pattern, tried in that order, and
        /// otherwise an error message. The messages begin with "&lt;br/&gt;" so callers can append
        /// several of them into one HTML block.
        /// </summary>
        public string validateGstin(string gstin)
        {
            if (gstin == null)
            {
                return "<br/>GSTN is mandatory ...!!!";
            }
            if (!regGSTIN.IsMatch(gstin))
            {
                if (!regUIN.IsMatch(gstin))
                {
                    if (!regTan.IsMatch(gstin))
                    {
                        return "<br/>GSTN is Missing/pattern Invalid...!!!";
                    }
                    else
                        return "";
                }
                else
                    return "";

            }
            return "";
        }
        public void log(string log_path, string Content)
        {
            try
            {
                if (log_path == "")
                {
                    // When no path is passed, the log goes to a file under
                    // ~/BrineVik/GSTR1/JsonError named from codeno, so codeno should be set first.
                    log_path = HttpContext.Current.Server.MapPath("~/BrineVik/GSTR1/JsonError/" + "annual_" + codeno + ".txt");
                }
                // Each entry starts with a 12-hour clock time and ends with a newline.
                // AppendAllText creates the file if it is missing.
                Content = DateTime.Now.ToString("hh:mm:ss tt") + " - " + Content + Environment.NewLine;
                System.IO.File.AppendAllText(log_path, Content);
            }
            catch (Exception ex)
            {
                // Any failure, such as no HttpContext or a missing folder, is caught and dropped,
                // so logging never throws to the caller.
                string err_msg = ex.Message.ToString();
            }
        }

        /// <summary>
        /// Despite the parameter name, this works on a code: only "25" is changed, to "26", and
        /// every other input comes back as it was.
        /// </summary>
        public string getgststateCode(string stateName)
        {
            string str_state = stateName;

            if (str_state == "25") { str_state = "26"; }
            return str_state;
        }

        /// <summary>
        /// Normalises known spellings, then resolves the name against the state master and returns
        /// "StateName~StateCodeNum~StateCodeChr", or "" when nothing matches. A null stateName
        /// throws at the first ToLower.
        /// </summary>
        public string getgststatebyName(string stateName)
        {
            string str_state = stateName;
            if (stateName.ToLower() == "ANDAMAN AND NICOBAR".ToLower())
            {
                str_state = "ANDAMAN AND NICOBAR ISLANDS";
            }
            if (stateName.ToLower() == "ANDAMAN   NICOBAR ISLANDS".ToLower())
            {
                str_state = "ANDAMAN AND NICOBAR ISLANDS";
            }
            if (stateName.Replace(" ", "").ToLower() == "ANDAMANNICOBARISLANDS".ToLower())
            {
                str_state = "ANDAMAN AND NICOBAR ISLANDS";
            }
            if (stateName.Replace(" ", "").ToUpper() == "ANDAMANNICOBARISLANDS")
            {
                str_state = "ANDAMAN AND NICOBAR ISLANDS";
            }
            if (stateName.ToLower() == "Orissa".ToLower())
            {
                str_state = "ODISHA";
            }
            if (stateName.ToLower() == "pondicherry".ToLower())
            {
                str_state = "PUDUCHERRY";
            }
            if (stateName.ToLower() == "Jammu & Kashmir".ToLower())
            {
                str_state = "JAMMU AND KASHMIR";
            }
            if (stateName.ToLower().Replace(" ", "") == "Jammu&Kashmir".ToLower())
            {
                str_state = "JAMMU AND KASHMIR";
            }
            if (stateName.ToLower() == "TamilNadu".ToLower())
            {
                str_state = "Tamil Nadu";
            }
            // From here the checks test str_state, the value already normalised, so they chain.
            // Any Dadra or Daman spelling first becomes "DADRA AND NAGAR HAVELI", which without
            // spaces is "DADRAANDNAGARHAVELI", so the last check turns it into "DADRA AND NAGAR
            // HAVELI AND DAMAN AND DIU".
            if (str_state.ToUpper() == "DAMAN AND DIU")
            {
                str_state = "DADRA AND NAGAR HAVELI";
            }
            if (str_state.Replace(" ", "").ToUpper() == "DAMANANDDIU")
            {
                str_state = "DADRA AND NAGAR HAVELI";
            }
            if (str_state.Replace(" ", "").ToUpper() == "DADRANAGARHAVELI")
            {
                str_state = "DADRA AND NAGAR HAVELI";
            }
            if (str_state.Replace(" ", "").ToUpper() == "Dadra&NagarHaveli".ToUpper())
            {
                str_state = "DADRA AND NAGAR HAVELI";
            }
            if (str_state.Replace(" ", "").ToUpper() == "DADRANAGARHAVELI".ToUpper())
            {
                str_state = "DADRA AND NAGAR HAVELI";
            }
            if (str_state.Replace(" ", "").ToUpper() == "DADRAANDNAGARHAVELI")
            {
                str_state = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
            }

            // The cache is keyed by the raw stateName and not by the normalised str_state. So two
            // spellings that normalise the same way each get their own entry.
            if (dic_statebyName.ContainsKey(stateName))
            {
                dic_statebyName.TryGetValue(stateName, out str_state);
                return str_state;
            }

            if (tblstate.Rows.Count == 0)
            {
                // Runs once per instance, when tblstate is still empty. The SELECT runs inside a
                // transaction that is committed right after the fill, and any error is rolled back
                // and thrown again.
                using (var cn = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
                {
                    cn.Open();
                    using (SqlTransaction trns = cn.BeginTransaction())
                    {
                        try
                        {
                            var da = new SqlDataAdapter(new SqlCommand("select * from tbl_gst_tmp_stateMaster", cn, trns) { CommandType = CommandType.Text, CommandTimeout = 240 });
                            da.Fill(tblstate);
                            trns.Commit();
                        }
                        catch (Exception e) { trns.Rollback(); throw e; }
                    }
                    cn.Close();
                }
            }
            // Single quotes are doubled so the name stays a valid literal in the DataTable filter
            // expression. The match on StateName is exact apart from the trimming.
            var rows = tblstate.Select("StateName='" + str_state.Trim().Replace("'", "''") + "'");
            if (rows.Length > 0)
            {
                str_state = rows[0]["StateName"].ToString() + "~" + rows[0]["StateCodeNum"].ToString() + "~" + rows[0]["StateCodeChr"].ToString();
            }
            else
            {
                // As a fallback, a two-character input is tried against StateCodeChr. Any other
                // length that found no name gives "".
                if (str_state.Trim().Length == 2)
                {
                    rows = tblstate.Select("StateCodeChr='" + str_state.Trim().Replace("'", "''") + "'");
                    if (rows.Length > 0)
                    {
                        str_state = rows[0]["StateName"].ToString() + "~" + rows[0]["StateCodeNum"].ToString() + "~" + rows[0]["StateCodeChr"].ToString();
                    }
                    else { str_state = ""; }
                }
                else { str_state = ""; }
            }
            // Add rather than an indexer is safe here, because a key already present returned
            // earlier; misses are stored as "" too.
            dic_statebyName.Add(stateName, str_state);

            return str_state;
        }

        /// <summary>
        /// Maps unit text to a unit code; an unknown or empty text gives "OTH". It tries three
        /// steps in order: the dic_unit cache with an exact, case-sensitive match on the trimmed
        /// text; then a case-insensitive match on a Key in obj.Units; then, only if that fails, a
        /// match on a Value.
        /// </summary>
        public string GetUnitValueByText(UnitRootObject obj, string str)
        {

            string res = "";
            if (dic_unit.ContainsKey(str.Trim()))
            {
                // A cached "" stands for an earlier miss and is reported as "OTH".
                dic_unit.TryGetValue(str.Trim(), out res); if (res == "") { res = "OTH"; } return res;
            }

            foreach (Unit un in obj.Units)
            {
                if (un.Key.ToLower() == str.Trim().ToLower())
                {
                    res = un.Value;
                    break;
                }
            }
            if (res == "" && str.Trim().Length > 0)
            {
                string tmp_str = str.Trim();
                // For text longer than 3 characters that contains '-', only the part before the
                // first '-' is compared with the unit Values. For example "NOS-NUMBERS" is
                // compared as "NOS".
                if (str.Trim().Length > 3 && str.Trim().Contains("-"))
                {
                    tmp_str = str.Trim().Split('-')[0];
                }
                foreach (Unit un in obj.Units)
                {
                    if (un.Value.ToLower() == tmp_str.ToLower())
                    {
                        res = un.Value;
                        break;
                    }
                }
            }

            // The raw result, possibly "", is cached before the "OTH" substitution, so a later
            // call with the same text takes the cached branch. str must not be null, since Trim is
            // called on it throughout.
            dic_unit.Add(str.Trim(), res);
            if (res == "") { res = "OTH"; }
            return res;
        }

        /// <summary>
        /// Sets _periodStartDate and _periodEndDate from a period code and the starting year of an
        /// April-to-March year. Codes 21, 22 and 23 are the quarters from April, July and October
        /// of _yr. Any code above 23 is the quarter from January of _yr + 1. Code 13 is the whole
        /// year, and 1 to 12 are single months.
        /// </summary>
        public void getendstartdate(int _prd, int _yr)
        {
            if (_prd >= 21)
            {
                if (_prd == 21)
                {
                    _periodStartDate = new DateTime(_yr, 4, 1);
                }
                else if (_prd == 22)
                {
                    _periodStartDate = new DateTime(_yr, 7, 1);
                }
                else if (_prd == 23)
                {
                    _periodStartDate = new DateTime(_yr, 10, 1);
                }
                else
                {
                    _periodStartDate = new DateTime(_yr + 1, 1, 1);
                }
                // Adding three months to the start and taking off a day gives the quarter's last
                // day. For example, code 22 starts on the first of July and ends on the last day
                // of September.
                _periodEndDate = _periodStartDate.AddMonths(3).AddDays(-1);
            }
            else if (_prd == 13)
            {
                _periodStartDate = new DateTime(_yr, 4, 1);
                _periodEndDate = new DateTime(_yr + 1, 3, 31);
            }
            else
            {
                if (_prd >= 4 && _prd <= 12)
                {
                    _periodStartDate = new DateTime(_yr, _prd, 1);
                }
                else
                {
                    // Months 1 to 3 fall in _yr + 1, since the year runs April to March. Codes
                    // such as 0 or 14 to 20 reach this line and give an invalid month, so the
                    // DateTime constructor throws.
                    _periodStartDate = new DateTime(_yr + 1, _prd, 1);
                }
                _periodEndDate = _periodStartDate.AddMonths(1).AddDays(-1);
            }

            // Going through a string fixes the time of day: the start at midnight and the end at
            // 23:59:59. Both the formatting and the parsing use the current culture, so they
            // match.
            _periodStartDate = Convert.ToDateTime(_periodStartDate.ToString("dd-MMM-yyyy 00:00:00"));
            _periodEndDate = Convert.ToDateTime(_periodEndDate.ToString("dd-MMM-yyyy 23:59:59"));

        }
        /// <summary>
        /// Every character except digits, '-' and '.' is stripped before parsing.
        /// </summary>
        private string regexDecimal = "[^-0-9.]";
        /// <summary>
        /// Strips the text down to digits, minus and dot, then parses it; "Rs 1,234.50" becomes
        /// 1234.50. Empty text becomes 0, and text that still fails to parse, such as "1.2.3" or
        /// "5-", also gives 0 because TryParse leaves num at zero. A null amt throws inside
        /// Regex.Replace.
        /// </summary>
        public decimal checkDec(string amt)
        {
            decimal num;
            num = 0;
            amt = System.Text.RegularExpressions.Regex.Replace(amt, regexDecimal, "");
            if (amt == "") { amt = "0"; }
            decimal.TryParse(amt, out num);
            return num;
        }
        #endregion

        #region<datamemebrs>
        public dataConnSQL dcngst = new dataConnSQL();
        public Dictionary<string, string> dicParam = new Dictionary<string, string>();
        public string strParm = "";
        #endregion
        #region< constructer and deconstructer >
        public Import_comman()
        {
            // Needs HttpContext.Current to locate units.json. The file is expected to hold a
            // "Units" array of Key and Value pairs, the same file GetUnit reads as a DataSet.
            using (StreamReader sr = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + "units.json")))
            {
                string json_data = sr.ReadToEnd();
                unt_xl = JsonConvert.DeserializeObject<UnitRootObject>(json_data);
            }

            // These fixed mappings are checked before units.json, and only for exact,
            // case-sensitive text. So "DOZEN" maps here, but "dozen" falls through to the
            // case-insensitive Key search.
            dic_unit.Add("BILLION OF UNITS", "BOU");
            dic_unit.Add("CANS", "CAN");
            dic_unit.Add("DOZEN", "DOZ"); dic_unit.Add("DOZENS", "DOZ");
            dic_unit.Add("DRUMS", "DRM"); dic_unit.Add("DRUM", "DRM");
            dic_unit.Add("GRAMMES", "GMS"); dic_unit.Add("GRAMS", "GMS");
            dic_unit.Add("LITERS", "LTR"); dic_unit.Add("KILOLITER", "KLR");
            dic_unit.Add("SQUARE METER", "SQM");
            dic_unit.Add("CUBIC METER", "CBM"); dic_unit.Add("CUBIC METERS", "CBM");
            dic_unit.Add("CENTIMETER", "CMS");
            dic_unit.Add("CARTON", "CTN");
            dic_unit.Add("CUBIC CENTIMETER", "CCM");
        }

        public class UnitRootObject
        {
            public List<Unit> _Units;
            public List<Unit> Units
            {
                get { return _Units; }
                set { _Units = value; }
            }
        }
        public class Unit
        {
            private string _Key;
            private string _Value;

            public string Key
            {
                get { return _Key; }
                set { _Key = value; }
            }
            public string Value
            {
                get { return _Value; }
                set { _Value = value; }
            }
        }
        #endregion

        /// <summary>
        /// Turns a bulk-copy "invalid column length ... colid N" error into a message that names
        /// the destination column and its length. Any other message gives "".
        /// </summary>
        public string getBcpcolname(Exception ex, SqlBulkCopy qs)
        {
            string res = "";
            if (ex.Message.Contains("Received an invalid column length from the bcp client for colid"))
            {
                string pattern = @"\d+";
                // The first run of digits in the message is taken as the colid, which counts from
                // 1, so one is subtracted to index the mappings.
                Match match = Regex.Match(ex.Message.ToString(), pattern);
                var index = Convert.ToInt32(match.Value) - 1;
                // Reads non-public fields of SqlBulkCopy and its column mappings by reflection.
                // The field names must exist in the System.Data.SqlClient build in use, or
                // GetField returns null and the next call throws.
                var fi = typeof(SqlBulkCopy).GetField("_sortedColumnMappings", BindingFlags.NonPublic | BindingFlags.Instance);
                var sortedColumns = fi.GetValue(qs);
                var items = (Object[])sortedColumns.GetType().GetField("_items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sortedColumns);

                var itemdata = items[index].GetType().GetField("_metadata", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(items[index]);

                var column = itemdata.GetType().GetField("column", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(itemdata);
                var length = itemdata.GetType().GetField("length", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(itemdata);

                res = String.Format("Column: {0} contains data with a length greater than : {1} in table {2}", column, length, qs.DestinationTableName.ToString());
                return res;
            }
            return res;
        }

        #region One off data insert
        /// <summary>
        /// Short label for the same period codes that getendstartdate uses: 1 to 12 give month
        /// abbreviations, 13 gives "Ann", and 21 to 24 give "Q1" to "Q4". Any other code gives "".
        /// </summary>
        public string getmontName_short(int xlprd)
        {
            string mnth_name = "";
            switch (xlprd)
            {
                case 1:
                    mnth_name = "Jan";
                    break;
                case 2:
                    mnth_name = "Feb";
                    break;
                case 3:
                    mnth_name = "Mar";
                    break;

                case 4:
                    mnth_name = "Apr";
                    break;
                case 5:
                    mnth_name = "May";
                    break;
                case 6:
                    mnth_name = "Jun";
                    break;

                case 7:
                    mnth_name = "Jul";
                    break;
                case 8:
                    mnth_name = "Aug";
                    break;
                case 9:

                    mnth_name = "Sep";
                    break;
                case 10:
                    mnth_name = "Oct";
                    break;
                case 11:

                    mnth_name = "Nov";
                    break;
                case 12:
                    mnth_name = "Dec";
                    break;
                case 13:
                    mnth_name = "Ann";
                    break;

                case 21:
                    mnth_name = "Q1";
                    break;
                case 22:
                    mnth_name = "Q2";
                    break;
                case 23:

                    mnth_name = "Q3";
                    break;
                case 24:
                    mnth_name = "Q4";
                    break;
                default:
                    break;
            }
            return mnth_name;

        }

        /// <summary>
        /// For "in", the filter compares the *Avbl columns; for any other _SupplyType it compares
        /// iamt, camt, samt and csamt. In both cases only rows whose four-tax total differs from
        /// the *_Tally total are selected, with isnull treating missing values as 0.
        /// </summary>
        public void setPropionatevalues_new(DataTable tblinventory, string _SupplyType)
        {
            DataView dv = tblinventory.DefaultView;
            if (_SupplyType == "in")
            {
                dv.RowFilter = "isnull(IGSTAvbl,0)+isnull(CGSTAvbl,0)+isnull(SGSTAvbl,0)+isnull(CessAvbl,0)<>isnull(IGST_Tally,0)+isnull(CGST_Tally,0)+isnull(SGST_Tally,0)+isnull(Cess_Tally,0)";
            }
            else
            {
                dv.RowFilter = "isnull(iamt,0)+isnull(camt,0)+isnull(samt,0)+isnull(csamt,0)<>isnull(IGST_Tally,0)+isnull(CGST_Tally,0)+isnull(SGST_Tally,0)+isnull(Cess_Tally,0)";
            }
            if (dv.Count > 0)
            {
                // The voucher ids are copied into a string before any row is changed. Rewriting
                // the tax columns alters which rows the filtered view holds, so walking dv while
                // editing would skip or repeat rows.
                string strvoucherid = "";
                for (int i = 0; i < dv.Count; i++)
                {
                    if (i == 0)
                    { strvoucherid = dv[i]["Voucher_Id"].ToString(); }
                    else
                    { strvoucherid = strvoucherid + "," + dv[i]["Voucher_Id"].ToString(); }
                }

                string[] ar_voucherids = strvoucherid.Split(',');
                string strvoucherid_ori = "";
                for (int i = 0; i < ar_voucherids.Length; i++)
                {
                    string voucher_id = (ar_voucherids[i]).ToString();
                    // Only an id equal to the one just before it is skipped. The same voucher
                    // appearing again later in the view's order is rescaled a second time.
                    if (strvoucherid_ori != voucher_id)
                    {
                        strvoucherid_ori = voucher_id;
                        ProptionateByVoucherid(voucher_id, tblinventory, _SupplyType);
                    }
                }
            }
        }
        /// <summary>
        /// Rescales one voucher's row taxes so each tax type adds up to the voucher's *_Tally
        /// value, keeping each row's share of the current sum. It then tops up rounding shortfalls,
        /// copies the inward columns to the output columns, and fills in missing item types.
        /// Voucher_Id is put into the filters without quotes, so it must be numeric.
        /// </summary>
        private void ProptionateByVoucherid(string VOUCHER_Id, DataTable tblinventory, string _SupplyType)
        {
            decimal igst_sum;
            decimal cgst_sum;
            decimal sgst_sum;
            decimal csgst_sum;

            igst_sum = 0;
            cgst_sum = 0;
            sgst_sum = 0;
            csgst_sum = 0;

            if (_SupplyType == "in")
            {
                // The string concatenation turns a null Compute result into "", which checkDec
                // reads as 0. A sum over all-DBNull rows comes back as DBNull and also gives 0.
                igst_sum = checkDec(tblinventory.Compute("sum(IGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
                cgst_sum = checkDec(tblinventory.Compute("sum(CGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
                sgst_sum = checkDec(tblinventory.Compute("sum(SGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
                csgst_sum = checkDec(tblinventory.Compute("sum(CESSAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
            }
            else
            {
                igst_sum = checkDec(tblinventory.Compute("sum(iamt)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
                cgst_sum = checkDec(tblinventory.Compute("sum(camt)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
                sgst_sum = checkDec(tblinventory.Compute("sum(samt)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
                csgst_sum = checkDec(tblinventory.Compute("sum(csamt)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
            }

            // The *_Tally totals are read from the first matching row only, so every row of a
            // voucher is expected to carry the same totals.
            DataRow[] drx = tblinventory.Select("voucher_id=" + VOUCHER_Id.ToString());
            decimal igst_11_14;
            igst_11_14 = 0;
            decimal cgst_11_14 = 0;
            decimal sgst_11_14 = 0;
            decimal cess_11_14 = 0;
            if (drx.Length > 0)
            {
                igst_11_14 = checkDec(drx[0]["IGST_Tally"].ToString());
                cgst_11_14 = checkDec(drx[0]["CGST_Tally"].ToString());
                sgst_11_14 = checkDec(drx[0]["SGST_Tally"].ToString());
                cess_11_14 = checkDec(drx[0]["Cess_Tally"].ToString());
            }
            for (int i = 0; i < drx.Length; i++)
            {
                decimal igst_sum_1;
                igst_sum_1 = 0;
                decimal igst_1 = 0;
                igst_1 = 0;
                if (_SupplyType == "in")
                {
                    igst_sum_1 = checkDec(drx[i]["IGSTAvbl"].ToString());
                }
                if (_SupplyType == "out")
                {
                    igst_sum_1 = checkDec(drx[i]["iamt"].ToString());
                }

                // Each row gets its own amount divided by the voucher sum, times the *_Tally
                // total. For example, rows of 60 and 40 with an IGST_Tally of 150 become 90 and
                // 60.
                if (igst_sum > 0)
                {
                    igst_1 = igst_sum_1 / igst_sum * igst_11_14;
                }
                else
                {
                    // When the rows hold no tax of this type, the whole *_Tally amount goes to the
                    // first row, which is also given a rate text and marked "Taxable".
                    if (i == 0 && igst_11_14 > 0)
                    {
                        igst_1 = igst_11_14; drx[i]["irt"] = "0.1"; drx[i]["itemtype"] = "Taxable";
                    }
                    else
                    {
                        igst_1 = 0;
                    }
                }
                // Stored as text rounded to two places; the shortfall step below adds back any
                // positive gap this leaves.
                if (_SupplyType == "in") { drx[i]["IGSTAvbl"] = igst_1.ToString("0.00"); }
                else { drx[i]["iamt"] = igst_1.ToString("0.00"); }

                igst_1 = 0;
                if (_SupplyType == "in") { igst_sum_1 = checkDec(drx[i]["CGSTAvbl"].ToString()); }
                if (_SupplyType == "out") { igst_sum_1 = checkDec(drx[i]["camt"].ToString()); }

                if (cgst_sum > 0)
                {
                    igst_1 = igst_sum_1 / cgst_sum * cgst_11_14;
                }
                else
                {
                    if (i == 0 && cgst_11_14 > 0)
                    {
                        igst_1 = cgst_11_14; drx[i]["crt"] = "0.05"; drx[i]["itemtype"] = "Taxable";
                    }
                    else
                    {
                        igst_1 = 0;
                    }
                }
                if (_SupplyType == "in") { drx[i]["CGSTAvbl"] = igst_1.ToString("0.00"); }
                else { drx[i]["camt"] = igst_1.ToString("0.00"); }

                igst_1 = 0;

                if (_SupplyType == "in") { igst_sum_1 = checkDec(drx[i]["SGSTAvbl"].ToString()); }
                if (_SupplyType == "out") { igst_sum_1 = checkDec(drx[i]["samt"].ToString()); }
                if (sgst_sum > 0)
                {
                    igst_1 = igst_sum_1 / sgst_sum * sgst_11_14;
                }
                else
                {
                    if (i == 0 && sgst_11_14 > 0)
                    {
                        igst_1 = sgst_11_14; drx[i]["srt"] = "0.05"; drx[i]["itemtype"] = "Taxable";
                    }
                    else
                    {
                        igst_1 = 0;
                    }
                }
                if (_SupplyType == "in") { drx[i]["SGSTAvbl"] = igst_1.ToString("0.00"); }
                else { drx[i]["samt"] = igst_1.ToString("0.00"); }

                igst_1 = 0;


                if (_SupplyType == "in") { igst_sum_1 = checkDec(drx[i]["CESSAvbl"].ToString()); }
                if (_SupplyType == "out") { igst_sum_1 = checkDec(drx[i]["csamt"].ToString()); }
                if (csgst_sum > 0)
                {
                    igst_1 = igst_sum_1 / csgst_sum * cess_11_14;
                }
                else
                {
                    // Unlike the other three taxes, cess with a zero sum goes to the first row
                    // even when cess_11_14 is 0, and no rate or item type is set.
                    if (i == 0)
                    {
                        igst_1 = cess_11_14;
                    }
                    else
                    {
                        igst_1 = 0;
                    }
                }

                if (_SupplyType == "in") { drx[i]["CESSAvbl"] = igst_1.ToString("0.00"); }
                else { drx[i]["csamt"] = igst_1.ToString("0.00"); }
            }
            // Reselected so the sums below are taken over the rewritten, rounded values.
            drx = tblinventory.Select("voucher_id=" + VOUCHER_Id.ToString());
            if (_SupplyType == "in")
            {
                igst_sum = checkDec(tblinventory.Compute("sum(IGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
            }
            else
            {
                igst_sum = checkDec(tblinventory.Compute("sum(iamt)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
            }
            // Only a positive shortfall is added, and always to the first row. For example, a
            // total of 100 over three equal rows gives 33.33 each, the sum is 99.99, and the first
            // row becomes 33.34. A sum above the total is left as it is.
            if ((igst_11_14 - igst_sum) > 0)
            {
                if (drx.Length > 0)
                {
                    if (_SupplyType == "in") { drx[0]["IGSTAvbl"] = checkDec(drx[0]["IGSTAvbl"].ToString()) + (igst_11_14 - igst_sum); }
                    if (_SupplyType == "out") { drx[0]["iamt"] = checkDec(drx[0]["iamt"].ToString()) + (igst_11_14 - igst_sum); }
                }
            }
            if (_SupplyType == "in")
            {
                cgst_sum = checkDec(tblinventory.Compute("sum(CGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
            }
            else
            {
                cgst_sum = checkDec(tblinventory.Compute("sum(camt)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
            }
            if ((cgst_11_14 - cgst_sum) > 0)
            {
                if (drx.Length > 0)
                {
                    if (_SupplyType == "in") { drx[0]["CGSTAvbl"] = checkDec(drx[0]["CGSTAvbl"].ToString()) + (cgst_11_14 - cgst_sum); }
                    if (_SupplyType == "out") { drx[0]["camt"] = checkDec(drx[0]["camt"].ToString()) + (cgst_11_14 - cgst_sum); }
                }
            }
            if (_SupplyType == "in")
            {
                sgst_sum = checkDec(tblinventory.Compute("sum(SGSTAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
            }
            else
            {
                sgst_sum = checkDec(tblinventory.Compute("sum(samt)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
            }
            if ((sgst_11_14 - sgst_sum) > 0)
            {
                if (drx.Length > 0)
                {
                    if (_SupplyType == "in") { drx[0]["SGSTAvbl"] = checkDec(drx[0]["SGSTAvbl"].ToString()) + (sgst_11_14 - sgst_sum); }
                    if (_SupplyType == "out") { drx[0]["samt"] = checkDec(drx[0]["samt"].ToString()) + (sgst_11_14 - sgst_sum); }
                }
            }
            if (_SupplyType == "in")
            {
                csgst_sum = checkDec(tblinventory.Compute("sum(CESSAvbl)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
                if ((cess_11_14 - csgst_sum) > 0)
                {
                    if (drx.Length > 0)
                    {
                        drx[0]["CESSAvbl"] = checkDec(drx[0]["CESSAvbl"].ToString()) + (cess_11_14 - csgst_sum);
                    }
                }
            }
            else
            {
                csgst_sum = checkDec(tblinventory.Compute("sum(csamt)", "Voucher_Id=" + VOUCHER_Id.ToString())?.ToString() + "");
                if ((cess_11_14 - csgst_sum) > 0)
                {
                    if (drx.Length > 0)
                    {
                        drx[0]["csamt"] = checkDec(drx[0]["csamt"].ToString()) + (cess_11_14 - csgst_sum);
                    }
                }
            }


            //-------------If Inward supply----------------

            if (_SupplyType == "in")
            {
                // For inward supply the rescaled *Avbl values are copied to iamt, camt, samt and
                // csamt. The item-type step below reads those columns for both supply types.
                drx = tblinventory.Select("voucher_id=" + VOUCHER_Id.ToString());
                for (int i = 0; i < drx.Length; i++)
                {
                    drx[i]["iamt"] = drx[i]["IGSTAvbl"];
                    drx[i]["camt"] = drx[i]["CGSTAvbl"];
                    drx[i]["samt"] = drx[i]["SGSTAvbl"];
                    drx[i]["csamt"] = drx[i]["CESSAvbl"];
                }
            }

            //-------proptionate on rate-------

            drx = tblinventory.Select("voucher_id=" + VOUCHER_Id.ToString());
            for (int i = 0; i < drx.Length; i++)
            {

                // The four *_11_14 variables are reused here as this row's parsed tax amounts.
                // They are cleared first because TryParse leaves 0 on failure, and the reset keeps
                // a value from the row before from carrying over.
                decimal iamt = 0;
                cess_11_14 = iamt;
                sgst_11_14 = iamt;
                cgst_11_14 = iamt;
                igst_11_14 = iamt;
                // Rows already marked Taxable, Nil Rated, Non-Gst or Exempted, compared in lower
                // case after trimming, are left alone. Any other item type is decided from the
                // row's own tax amounts.
                if (drx[i]["itemtype"].ToString().ToLower().Trim() != ("Taxable").ToLower() &&
                    drx[i]["itemtype"].ToString().ToLower().Trim() != ("Nil Rated").ToLower() &&
                    drx[i]["itemtype"].ToString().ToLower().Trim() != ("Non-Gst").ToLower() &&
                    drx[i]["itemtype"].ToString().ToLower().Trim() != ("Exempted").ToLower())
                {
                    decimal.TryParse(drx[i]["iamt"].ToString(), out igst_11_14);
                    decimal.TryParse(drx[i]["camt"].ToString(), out cgst_11_14);
                    decimal.TryParse(drx[i]["samt"].ToString(), out sgst_11_14);
                    decimal.TryParse(drx[i]["csamt"].ToString(), out cess_11_14);
                    if ((igst_11_14 + cgst_11_14 + sgst_11_14 + cess_11_14) > 0)
                    {
                        drx[i]["itemtype"] = "Taxable";
                    }
                    else
                    {
                        // A row with no tax of its own becomes "Nil Rated" when the voucher totals
                        // last computed above are positive, and "Exempted" otherwise.
                        if ((igst_sum + cgst_sum + sgst_sum + csgst_sum) > 0)
                        {
                            drx[i]["itemtype"] = "Nil Rated";
                        }
                        else
                        { drx[i]["itemtype"] = "Exempted"; }
                    }
                }
            }
        }
        #endregion
    }
}
