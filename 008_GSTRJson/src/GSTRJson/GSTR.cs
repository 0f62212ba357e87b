/*
 * Base class for turning a DataSet of invoice tables into GST return JSON. Its constructors link
 * header tables to their item tables through named DataRelations. Helpers turn cell values into
 * numbers, "dd-MM-yyyy" dates and JSON properties, and check codes against regex patterns, a fixed
 * rate list and a units file. Problems go into tblError, which CreateErrorTable must build before
 * any InsertErrorEntry call. BulkInsertInDB copies DataTables into SQL Server with same-named
 * column mappings.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using Newtonsoft.Json;


using Microsoft.Practices.EnterpriseLibrary.Data;

using System.Data.Common;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;

using System.Linq;
using System.Web.Compilation;
using EvraNia.Function;

namespace GSTRJson
{
    public class GSTR
    {
        /// <summary>
        /// Source DataSet shared by all members; the tables are found by position, not by name.
        /// </summary>
        protected DataSet data;
        protected string gstin;
        protected string SupStateCode;
        /// <summary>
        /// Stays null until CreateErrorTable runs, so every InsertErrorEntry overload depends on
        /// that call coming first.
        /// </summary>
        public DataTable tblError;

        public bool bContinueOnError;
        /// <summary>
        /// Set from the shared API version value each time an instance is created, so each instance
        /// keeps its own copy.
        /// </summary>
        public string apiVersion = GSTExtLib.GstApiVer.apiver;

        public int TotalRec2Upload = 0;

        /// <summary>
        /// Gives total Invoice records created within period
        /// </summary>
        public int TotalRecInSoft = 0;

        /// <summary>
        /// Null by default; none of the code here reads it.
        /// </summary>
        public string[] ExclueInvoiceList = null;

        public bool UnverifiedGstnExist = false;
        public int payloadCount = 0;
        public bool isLargeNoOfInvoices = false;
        public bool isIFF = false;
        public int recCount;
        public GSTR()
        { }

        public GSTR(DataSet Data)
        {
            // Each relation below sits in its own try block, so a missing table, missing column or
            // type mismatch skips only that relation and the rest are still added. Adding a
            // DataRelation also creates a unique key on the parent column and a foreign key on the
            // child column, so child rows whose id has no parent, or duplicate parent ids, make
            // Add throw and leave that relation out.
            data = Data;

            try
            {
                // Relates header table 1 to item table 2 on invId, so rows can be fetched with
                // GetChildRows("RelInvId").
                DataRelation relation = new DataRelation("RelInvId",
                    data.Tables[1].Columns["invId"], data.Tables[2].Columns["invId"]);
                data.Relations.Add(relation);
            }
            catch
            {
            }

            try
            {
                // Tables 8 and 9 are joined on noteid rather than invId.
                DataRelation relation = new DataRelation("RelInvIdcdnr",
                    data.Tables[8].Columns["noteid"], data.Tables[9].Columns["noteid"]);
                data.Relations.Add(relation);
            }
            catch
            {
            }

            try
            {
                DataRelation relation = new DataRelation("RelInvIdA",
               data.Tables[11].Columns["invId"], data.Tables[12].Columns["invId"]);
                data.Relations.Add(relation);
            }
            catch
            {
            }

            try
            {
                DataRelation relation = new DataRelation("RelInvIdcdnrA",
                    data.Tables[17].Columns["noteid"], data.Tables[18].Columns["noteid"]);
                data.Relations.Add(relation);
            }
            catch
            {
            }

            try
            {
                DataRelation relation = new DataRelation("RelInvIdAta",
                    data.Tables[13].Columns["invId"], data.Tables[14].Columns["invId"]);
                data.Relations.Add(relation);
            }
            catch
            {
            }

            try
            {
                DataRelation relation = new DataRelation("RelInvIdAtpda",
                    data.Tables[15].Columns["invId"], data.Tables[16].Columns["invId"]);
                data.Relations.Add(relation);
            }
            catch
            {
            }

            // Marks all rows unchanged after the relations are set up.
            data.AcceptChanges();
        }

        /// <summary>
        /// Only stores the DataSet and adds no relations; the integer is not used.
        /// </summary>
        public GSTR(DataSet Data, int GSTRNo)
        {
            data = Data;
        }

        /// <summary>
        /// Unlike the DataSet-only constructor, these two relations are not wrapped in try blocks,
        /// so a missing table or an orphan child row throws out of the constructor.
        /// </summary>
        public GSTR(DataSet Data, string gstrno)
        {
            data = Data;

            DataRelation relation = new DataRelation("RelInvId",
                data.Tables[1].Columns["invId"], data.Tables[2].Columns["invId"]);
            data.Relations.Add(relation);

            DataRelation relation1 = new DataRelation("RelInvIdb2ba",
                data.Tables[3].Columns["invId"], data.Tables[4].Columns["invId"]);
            data.Relations.Add(relation1);

            data.AcceptChanges();
        }

        /// <summary>
        /// Empty text, including DBNull, whose ToString is empty, and anything that does not parse
        /// as a double all give 0, so a blank amount and a bad amount look the same to the caller.
        /// A null argument throws on ToString.
        /// </summary>
        public double ConvertToNum(object obj)
        {
            if (string.IsNullOrEmpty(obj.ToString()))
            {
                return 0;
            }

            double val;
            if (!double.TryParse(obj.ToString(), out val))
            {
                return 0;
            }

            return val;
        }
        
        /// <summary>
        /// Convert.ToInt64 is tried first, so a numeric object such as 12.7 rounds to 13 and is
        /// returned. A string such as "12.7" makes Convert throw, then TryParse also fails, and the
        /// result is 0. Negative results skip the first return and are parsed again from text.
        /// </summary>
        public Int64 ConvertToInt(object obj)
        {
            Int64 val;

            try
            {
                val = Convert.ToInt64(obj);
                if (val >= 0)
                {
                    return val;
                }
            }
            catch
            {
            }

            if (string.IsNullOrEmpty(obj.ToString()))
            {
                return 0;
            }

            if (!Int64.TryParse(obj.ToString(), out val))
            {
                return 0;
            }

            return val;
        }

        /// <summary>
        /// Trims the text and, if it parses as a date under the current culture, rewrites it as
        /// day-month-year. For example, "2019-04-05 " becomes "05-04-2019". Text that does not
        /// parse comes back trimmed but otherwise unchanged, and null becomes "".
        /// </summary>
        protected static string ValDate(string Value)
        {
            if (Value != null)
            {
                Value = Value.Trim();
            }

            if (Value == null)
            {
                Value = "";
            }
            else
            {
                DateTime dt;
                if (DateTime.TryParse(Value, out dt))
                {
                    Value = dt.ToString("dd-MM-yyyy");
                }
            }

            return Value;
        }

        /// <summary>
        /// Object overload for cell values; a DBNull cell gives "" through ToString.
        /// </summary>
        protected string ValDate(object Value)
        {
            if (Value != null)
            {
                return ValDate(Value.ToString());
            }

            return "";
        }

        /// <summary>
        /// Each column is added without a type, so each one holds a string. Calling this again
        /// replaces the table and drops any errors already recorded.
        /// </summary>
        protected void CreateErrorTable()
        {
            tblError = new DataTable("JsonErrors");
            tblError.Columns.Add("ErrorDesc");
            tblError.Columns.Add("BlockName");
            tblError.Columns.Add("PColName");
            tblError.Columns.Add("PgPath");
            tblError.Columns.Add("ValueEntered");
            tblError.Columns.Add("DataType");
            tblError.Columns.Add("Invid");
            tblError.Columns.Add("inum");
            tblError.Columns.Add("idt");
            tblError.Columns.Add("gstin");
            tblError.Columns.Add("cname");
            tblError.Columns.Add("IsEditable");
            tblError.Columns.Add("Period");
        }

        /// <summary>
        /// Fills only the descriptive columns. Invid, inum, idt, gstin, cname and Period stay
        /// DBNull. AcceptChanges after each add marks the row unchanged right away.
        /// </summary>
        protected void InsertErrorEntry(string sError, string sTblNm, string sColNm, string sValue, string DataType, string PgPath = "", string IsEditable = "")
        {
            DataRow dr = tblError.NewRow();
            dr["ErrorDesc"] = sError;
            dr["BlockName"] = sTblNm;
            dr["PColName"] = sColNm;
            dr["ValueEntered"] = sValue;
            dr["DataType"] = DataType;
            dr["PgPath"] = PgPath;
            dr["IsEditable"] = IsEditable;

            tblError.Rows.Add(dr);
            tblError.AcceptChanges();
        }

        /// <summary>
        /// Same as the shorter overload but also records the invoice identity fields. Period is
        /// left DBNull.
        /// </summary>
        protected void InsertErrorEntry(string sError, string sTblNm, string sColNm, string sValue, string DataType, string PgPath, string IsEditable, string Invid, string inum = "", string idt = "", string gstin = "", string cname = "")
        {
            DataRow dr = tblError.NewRow();
            dr["ErrorDesc"] = sError;
            dr["BlockName"] = sTblNm;
            dr["PColName"] = sColNm;
            dr["ValueEntered"] = sValue;
            dr["DataType"] = DataType;
            dr["PgPath"] = PgPath;
            dr["IsEditable"] = IsEditable;
            dr["Invid"] = Invid;
            dr["inum"] = inum;
            dr["idt"] = idt;
            dr["gstin"] = gstin;
            dr["cname"] = cname;

            tblError.Rows.Add(dr);
            tblError.AcceptChanges();
        }

        /// <summary>
        /// Full overload that also sets Period.
        /// </summary>
        protected void InsertErrorEntry(string sError, string sTblNm, string sColNm, string sValue, string DataType, string PgPath, string IsEditable, string Invid, string inum, string idt, string gstin, string cname, string Period)
        {
            DataRow dr = tblError.NewRow();
            dr["ErrorDesc"] = sError;
            dr["BlockName"] = sTblNm;
            dr["PColName"] = sColNm;
            dr["ValueEntered"] = sValue;
            dr["DataType"] = DataType;
            dr["PgPath"] = PgPath;
            dr["IsEditable"] = IsEditable;
            dr["Invid"] = Invid;
            dr["inum"] = inum;
            dr["idt"] = idt;
            dr["gstin"] = gstin;
            dr["cname"] = cname;
            dr["Period"] = Period;

            tblError.Rows.Add(dr);
            tblError.AcceptChanges();
        }

        protected bool CheckGSTRate(double GstRate)
        {
            return CheckRate(GstRate);
        }

        /// <summary>
        /// Digits only, with at least one digit.
        /// </summary>
        protected string BOENUM_REGEX_PATTERN
        {
            get { return @"^[0-9]+$"; }
        }

        protected string SBNUM_REGEX_PATTERN
        {
            // The repeated group of 3 to 7 digits lets any all-digit string of 3 or more digits
            // match. For example, "12" fails and "12345678" passes as 3 + 5.
            get { return @"^([0-9]{3,7})+$"; }
        }

        protected string ETIN_REGEX_PATTERN
        {
            // The fourteenth character must be an upper-case C. The trailing + lets the whole
            // 15-character block repeat.
            get { return @"^([0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[C]{1}[0-9a-zA-Z]{1})+$"; }
        }

        protected string GSTIN_REGEX_PATTERN
        {
            // The letter and digit runs allow 4–5 letters and 4–5 digits, so lengths from 14 to 16
            // characters match one block.
            get { return @"^([0-9]{2}[a-zA-Z]{4,5}[0-9]{4,5}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1})+$"; }
        }

        protected string GSTIN_TANBASE_REGEX_PATTERN
        {
            // Has no ^ or $ anchors, so a regex match succeeds if this sequence appears anywhere
            // inside a longer string. Only upper-case letters are accepted.
            get { return @"[0-9]{2}[A-Z]{4}[0-9]{5}[A-Z]{1}[A-Z0-9]{3}"; }
        }

        protected string UIN_REGEX_PATTERN
        {
            // Only upper-case letters match. The 13th and 14th characters must be U or O followed
            // by N.
            get { return @"^([0-9]{4}[A-Z]{3}[0-9]{5}[UO]{1}[N][A-Z0-9]{1})+$"; }
        }

        protected string INUM_REGEX_PATTERN
        {
            get { return @"^[a-zA-Z0-9-/]+$"; }//Invoice number not to accept special characters other than "-" and "/" 
        }

        /// <summary>
        /// Like the SB number pattern, the repeated group means any digit string of 2 or more
        /// digits matches.
        /// </summary>
        protected string HSN_REGEX_PATTERN
        {
            get { return @"^([0-9]{2,8})+$"; }
        }

        /// <summary>
        /// Reads and deserializes the units file on every call, relative to the web application
        /// root through HttpContext.Current, so it only works inside a request. The match ignores
        /// case, and only the input is trimmed. For example, " nos " matches an entry whose Value
        /// is "NOS".
        /// </summary>
        protected bool CheckUqc(string uqc)
        {
            bool flag = false;
            RootObject_unit lst_uqc = new RootObject_unit();
            
            //Reading data from the downloaded units.json.
            using (StreamReader r = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json")))
            {
                if (r != null)
                {
                    lst_uqc = JsonConvert.DeserializeObject<RootObject_unit>(r.ReadToEnd());
                }
            }

            foreach (Unit u in lst_uqc.Units)
            {
                if (u.Value.ToLower() == uqc.Trim().ToLower())
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }

        protected string POS_REGEX_PATTERN
        {
            // Matches two-digit codes 01–38 and 97. The trailing + also lets a run of such codes,
            // such as "0102", match.
            get { return @"^(3[0-8]|[12][0-9]|0[1-9]|97)+$"; }
        }

        //Added seprately for B2cs and B2cl due to issue like 916 fails in UPPER_VALIDATION_USING_REGEX_PATTERN with NA
        protected string PORTCODE_REGEX_PATTERN
        {
            get { return @"^[a-zA-Z0-9]+$"; }
        }

        protected string NONEMPTY_REGEX_PATTERN //Added for Etin
        {
            // The * means an empty string also matches; any non-empty value must be letters and
            // digits only.
            get { return @"^[a-zA-Z0-9]*$"; }
        }

        /// <summary>
        /// Uses exact double equality, so 18.0001 is rejected even though GetClosestRate would
        /// round it to 18.
        /// </summary>
        protected bool CheckRate(double rate)
        {
            double[] StdTaxRate = { 0, 0.1, 0.25, 1, 1.5, 3, 5, 6, 7.5, 12, 18, 28 };

            if (Array.IndexOf(StdTaxRate, rate) >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A blank path skips writing. Any failure, including a null path or an I/O error, is
        /// swallowed, so logging can never break the caller. Each entry starts on a new line with
        /// the local timestamp.
        /// </summary>
        public static void WriteLog(string LogFilePath, string sVal)
        {
            try
            {
                if (LogFilePath.Trim() != "")
                {
                    File.AppendAllText(LogFilePath, "\r\n " + DateTime.Now.ToString() + "          " + sVal);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// LINENO is a reserved word in T-SQL, so that column name is bracketed before it is used
        /// in CREATE TABLE. Other names are left as they are.
        /// </summary>
        private string SetColNm(string ColumnName)
        {
            if (ColumnName.ToUpper().Trim() == "LINENO")
            {
                ColumnName = "[" + ColumnName + "]";
            }

            return ColumnName;
        }

        /// <summary>
        /// _TableName2Upload and _SyNmName are '~'-separated lists matched by index to _Tbl2Upload,
        /// so each table array entry needs a name at the same position. A blank _SyNmName means no
        /// synonym is dropped. When CreateTbl is set, every column is created as nullable
        /// varchar(max).
        /// </summary>
        public void BulkInsertInDB(int SoftId, int dbYear, DataTable[] _Tbl2Upload, string _TableName2Upload, string _SyNmName, bool CreateTbl, bool DropTable, string IndexSQlQry)
        {
            string[] _TblNm = _TableName2Upload.Split(new char[] { '~' });
            string[] _SynNm = _SyNmName.Split(new char[] { '~' });

            for (int i = 0; i < _Tbl2Upload.Length; i++)
            {
                string _tblnm = _TblNm[i];
                string _syNm = _SyNmName.Trim() != "" ? _SynNm[i] : "";
                DataTable tbl2Up = _Tbl2Upload[i];

                if (CreateTbl)//Create table in DATABASE
                {
                    Database myDatabase = new EvraNia.Function.Function().GetDatabaseConnection(SoftId, dbYear);
                    string flds = "";

                    for (int j = 0; j < tbl2Up.Columns.Count; j++)
                    {
                        flds += SetColNm(tbl2Up.Columns[j].ColumnName) + " [varchar](max) collate database_default NULL,";
                    }

                    // A table with no columns returns from the whole method, so any tables after
                    // it in the array are not uploaded.
                    if (flds.Length == 0)
                    {
                        return;
                    }

                    flds = flds.Substring(0, flds.Length - 1);

                    string sql = "";

                    // Each DROP and CREATE is wrapped in TRY/CATCH, so a missing synonym or table,
                    // or a table that already exists, does not stop the batch. With DropTable
                    // false and the table already present, the CREATE fails silently and rows are
                    // appended to the existing table.
                    sql = _syNm != "" ? "BEGIN TRY	EXEC ('DROP SYNONYM " + _syNm + "')	END TRY BEGIN CATCH	END CATCH " : "";

                    if (DropTable)
                    {
                        sql = sql + " BEGIN TRY	EXEC ('DROP Table " + _tblnm + "') END TRY BEGIN CATCH END CATCH ";
                    }

                    sql = sql + "begin try CREATE TABLE " + _tblnm + "( " + flds + " ) END TRY BEGIN CATCH END CATCH ";

                    if (!string.IsNullOrEmpty(IndexSQlQry))
                    {
                        // Extra SQL such as index creation is appended to the same batch and runs
                        // after the CREATE.
                        sql += IndexSQlQry;
                    }

                    DbCommand cmd = myDatabase.GetSqlStringCommand(sql);
                    myDatabase.ExecuteNonQuery(cmd);
                }
    
                // Each source column is mapped to the destination column with the same name, so
                // the destination must have every column of the DataTable.
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(new EvraNia.Function.Function().GetDatabaseString(SoftId, dbYear)))
                {
                    bulkCopy.DestinationTableName = _tblnm;
                    for (int j = 0; j < tbl2Up.Columns.Count; j++)
                    {
                        string fldnm = tbl2Up.Columns[j].ColumnName;
                        bulkCopy.ColumnMappings.Add(fldnm, fldnm);
                    }

                    bulkCopy.BulkCopyTimeout = int.MaxValue;
                    bulkCopy.WriteToServer(tbl2Up);
                    bulkCopy.Close();
                }
            }
        }

        /// <summary>
        /// Mappings come from getmap as "name,name" pairs split on the comma, so each column goes
        /// to the same-named destination column. A column name containing a comma would split
        /// wrongly.
        /// </summary>
        public void BulkInsertInDB(string TableName, DataTable Tbl2Insert, EvraNia.CommFunctions.dataConnSQL dcn)
        {
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(dcn.entDb.ConnectionStringWithoutCredentials))
            {
                bulkCopy.DestinationTableName = TableName;
                bulkCopy.BulkCopyTimeout = 1000;

                foreach (string fldnm in getmap(Tbl2Insert))
                {
                    string[] tmpfld = fldnm.Split(new char[] { ',' });
                    bulkCopy.ColumnMappings.Add(tmpfld[0], tmpfld[1]);
                }

                bulkCopy.WriteToServer(Tbl2Insert);
                bulkCopy.ColumnMappings.Clear();
                bulkCopy.Close();
            }
        }

        protected string[] getmap(DataTable tb)
        {
            string[] map = new string[tb.Columns.Count];
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                map[i] = tb.Columns[i].ColumnName + "," + tb.Columns[i].ColumnName;
            }

            return map;
        }

        /// <summary>
        /// The caller's table must already have srno, period, schedule and description columns.
        /// srno counts from 1 based on the current row count. Unlike InsertErrorEntry, changes are
        /// not accepted here.
        /// </summary>
        protected void setError(ref DataTable TblError, string Schedule, string ErrDescription, string Period)
        {
            DataRow dr = TblError.NewRow();
            dr["srno"] = TblError.Rows.Count + 1;
            dr["period"] = Period;
            dr["schedule"] = Schedule;
            dr["description"] = ErrDescription;
            TblError.Rows.Add(dr);
        }

        /// <summary>
        /// With type "D" the text is parsed as a number and rounded to 2 places, and it is always
        /// written. For example, "1234.567" writes 1234.57, and blank or non-numeric text writes 0.
        /// Any other type writes the text unchanged as a string.
        /// </summary>
        protected void SetProp(JsonWriter writer, string cPropName, string cPropValue, string _DataType)
        {
            if (_DataType == "D")
            {
                double cPropValueinNum = ConvertToNum(cPropValue);
                if (cPropValueinNum != 0)
                {
                    cPropValueinNum = Math.Round(cPropValueinNum, 2);
                }
                writer.WritePropertyName(cPropName);
                writer.WriteValue(cPropValueinNum);
            }
            else
            {
                writer.WritePropertyName(cPropName);
                writer.WriteValue(cPropValue);
            }
        }

        /// <summary>
        /// Names and values are paired by index, so cPropValue must be at least as long as
        /// cPropName.
        /// </summary>
        protected void SetProp(JsonWriter writer, string[] cPropName, string[] cPropValue, string _DataType)
        {
            for (int i = 0; i < cPropName.Length; i++)
            {
                SetProp(writer, cPropName[i], cPropValue[i], _DataType);
            }
        }

        protected void SetPropV2(JsonWriter writer, string[] cPropName, string[] cPropValue, string _DataType) //Does not write value if amount is zero
        {
            for (int i = 0; i < cPropName.Length; i++)
            {
                SetPropV2(writer, cPropName[i], cPropValue[i], _DataType);
            }
        }

        /// <summary>
        /// For "D" the property is left out of the JSON entirely when the value is 0, blank or not
        /// numeric, instead of being written as 0 as SetProp does.
        /// </summary>
        protected void SetPropV2(JsonWriter writer, string cPropName, string cPropValue, string _DataType) //Does not write value if amount is zero
        {
            if (_DataType == "D")
            {
                double cPropValueinNum = ConvertToNum(cPropValue);
                if (cPropValueinNum != 0)
                {
                    cPropValueinNum = Math.Round(cPropValueinNum, 2);
                    writer.WritePropertyName(cPropName);
                    writer.WriteValue(cPropValueinNum);
                }
            }
            else
            {
                writer.WritePropertyName(cPropName);
                writer.WriteValue(cPropValue);
            }
        }

        /// <summary>
        /// Only a "b2b" value (any case) is remapped. Customer type "sez" gives SEWP when type is
        /// "01" and SEWOP otherwise, "eou" gives DE, and anything else gives R. Any other nature
        /// comes back unchanged. A null ctype throws inside the try, and the value passed in is
        /// returned.
        /// </summary>
        public string GetInvNatureForGSTN(string db_invnature, string ctype, string type)
        {
            try
            {
                if (!string.IsNullOrEmpty(db_invnature) && db_invnature.ToLower() == "b2b")
                {
                    if (ctype.ToLower() == "sez")
                    {                //'SEZUNIT','Developer'
                        if (type == "01")
                        {
                            db_invnature = "SEWP";
                        }
                        else
                        {
                            db_invnature = "SEWOP";
                        }
                    }
                    else if (ctype.ToLower() == "eou")
                    {
                        db_invnature = "DE";
                    }
                    else
                    {
                        db_invnature = "R";
                    }
                }
            }
            catch (Exception)
            {
            }

            return db_invnature;
        }

        /// <summary>
        /// Maps R back to b2b and DE back to eou. SEWP, SEWOP and other codes are returned
        /// unchanged, so this does not undo every mapping made by GetInvNatureForGSTN.
        /// </summary>
        public string GetInvNatureForDB(string gstn_invnature)
        {
            try
            {
                if (!string.IsNullOrEmpty(gstn_invnature))
                {
                    switch (gstn_invnature.ToUpper())
                    {
                        case "R":
                            gstn_invnature = "b2b";
                            break;
                        case "DE":
                            gstn_invnature = "eou";
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }

            return gstn_invnature;
        }

        /// <summary>
        /// Accepts five codes in any case, including CBW, which GetInvNatureForGSTN never produces.
        /// </summary>
        public bool IsValidInvNatureForGSTN(string gstn_invnature)
        {
            bool valid = false;
            try
            {
                if (!string.IsNullOrEmpty(gstn_invnature))
                {
                    string newvalue = gstn_invnature.ToUpper();

                    if (newvalue == "R" ||
                                newvalue == "DE" ||
                                newvalue == "SEWP" ||
                                newvalue == "SEWOP" ||
                                newvalue == "CBW")
                    {
                        valid = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return valid;
        }

        public bool IsValidInvNatureForDB(string db_invnature)
        {
            bool valid = false;
            try
            {
                if (!string.IsNullOrEmpty(db_invnature))
                {
                    string newvalue = db_invnature.ToLower();

                    if (newvalue == "b2b" ||
                                newvalue == "eou")
                    {
                        valid = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return valid;
        }

        /// <summary>
        /// Rounds to 2 places, then binary-searches the sorted rate list. An exact hit is returned
        /// as is. Otherwise ~index is the insertion point, and the rate just below it is returned,
        /// which is the largest listed rate under the value, not the nearest one. For example, 13
        /// gives insertion point 10 and returns 12, and 17.9 also returns 12. Values above 28
        /// return 28, and negative values give insertion point 0 and return 0.
        /// </summary>
        public double GetClosestRate(double find)
        {
            double retrate = 0;

            //For rates like .25001 to .25, 18.00001 to 18 etc.
            find = Math.Round(find, 2);
            List<double> list = new List<double>();
            list.Add(0);
            list.Add(0.1);
            list.Add(0.25);
            list.Add(1.0);
            list.Add(1.5);
            list.Add(3.0);
            list.Add(5.0);
            list.Add(6.0);
            list.Add(7.5);
            list.Add(12.0);
            list.Add(18.0);
            list.Add(28.0);
            list.Sort();

            int index = list.BinarySearch(find);

            if (0 <= index) //When value find is found in list array.
            {
                string.Format("found value {0} at list[{1}]", find, index);
                retrate = find;
            }
            else //When value find is NOT found in list.
            {
                index = ~index;
                if (0 < index)
                {
                    string.Format("list[{0}]={1}", index - 1, list[index - 1]);
                    retrate = list[index - 1];
                }
                else
                {
                    string.Format("list[{0}]={1}", index, list[index]);
                    retrate = list[index];
                }
                string.Format("value {0} should be inserted at index {1}", find, index);
            }

                return  retrate;
        }
    }
}
