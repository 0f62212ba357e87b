/*
 * Imports spreadsheet-derived GST data and moves the user's chosen match/mismatch rows into the
 * GST tables through stored procedures. The data-loading constructors read unit codes from
 * units.json, seed an alias-to-code map, make sure a log folder exists, read the branch from
 * session and cache the invalid-GSTIN, GSTIN and master-setup tables. The transfer methods take a
 * DataSet of invoice tables and filter some of them by source. They bulk-copy invoice ids into a
 * tempdb table named per session, then call a procedure that reads that table, and finally a
 * summary procedure chosen by type. Every database call builds its parameters in the shared
 * dicParam, strParm, lpi and dcngst fields, so one instance must not run two calls at once.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.IO;
using NativeExcel;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

using ICSharpCode.SharpZipLib.Zip;
using GSTRJson;
using Newtonsoft.Json.Converters;

using System.Security.Principal;
using EvraNia.CommFunctions;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        DateTime _periodStartDate;
        DateTime _periodEndDate;
        DateTime _gstStartDate;
        public int _BranchId = 0;


        SqlTransaction sqlTrans;
        bool isRemoveInvlidRow;
        public bool isErrorExists = false;
        public bool _is1000Error = false;
        public bool isAmazonEcom = false;
        public bool isClearTaxCSV = false;
        public bool isRowindex = false;
        public int startMxRow;
        public int notcaltax = 0;

        public bool isMultiImp = false;
        public bool isMultiImp_insert = false;
        public int lpi = 0;
        public bool chkmerge = false;
        public bool CheckGSTIN_Site = false;
        public bool CheckXLinvvalue = false;
        public int _isGSTR4 = 0;

        DataTable tblInvalidGstin;
        DataTable tblGstnDb;
        DataTable tbl_gst_MasterSetup;
        decimal MinValue;
        double MaxValue = 9.999999999999e10;

        public string codelist = "";
        public string checkDate_mmddyy = "";
        public string _gstn_posName = "";
        public string _margchkColName = "SNO";
        public bool isGSTR6 = false;
        DataRow[] invgstnrow;

        public DataTable tblError = new DataTable();
        DataSet resultSet = new DataSet();
        DataTable tblhsn= new DataTable();
        DataTable tblstate = new DataTable();
        DataTable tblPort = new DataTable();
        DataTable tblrecdtl = new DataTable();
        string _regMonth = "";
        private string _CodeNo;
        private string _Year;
        private string _Period;
        private string _SupplyType;
        private string _XLfileNamewithPath;
        private string _fileExt;
        private string _AmdYear;
        private bool _isAmmend;
        private string _AmdPeriod;
        public int _AnnPeriodXL = 0;
        public int __AnnPeriod = 13;
        public int _isNotAutoHSN = 0;
        public bool _isAnx1orAnx2 = false;
        public bool _isImpHSN = false;
        /// <summary>
        /// "[^0-9]" matches any character that is not a digit; the patterns below likewise match
        /// anything outside their listed character sets.
        /// </summary>
        string regexAmount = "[^0-9]";
        string regexStrAmt = "[^0-9a-zA-Z]";
        string regexDecimal = "[^-0-9.]";
        /// <summary>
        /// Unlike the patterns above, this one matches the allowed characters themselves: a digit,
        /// a letter, '-', '/' or '\'.
        /// </summary>
        string regexVoucherNo = @"[0-9]|[a-z]|[A-Z]|[-/\\]";
        public bool isdeleteolddata = true;

        /// <summary>
        /// Loaded from units.json by the two data-loading constructors; an instance built with the
        /// four-string constructor keeps an empty RootObject here.
        /// </summary>
        public RootObject unt_xl = new RootObject();
        public Dictionary<string, string> dicHsn = new Dictionary<string, string>();
        public Dictionary<string, string> dic_statebyName = new Dictionary<string, string>();
        public Dictionary<string, string> dic_statenamebycode = new Dictionary<string, string>();

        /// <summary>
        /// Seeded with fixed aliases by the data-loading constructors and also used by
        /// GetUnitValueByText as a cache of earlier lookups, misses included (stored as an empty
        /// string).
        /// </summary>
        public Dictionary<string, string> dic_unit = new Dictionary<string, string>();
        public Dictionary<string, string> dic_Receipent = new Dictionary<string, string>();
        public Dictionary<string, string> dic_port = new Dictionary<string, string>();
        public Dictionary<string, string> dic_VOUCHER1 = new Dictionary<string, string>();
        public Dictionary<string, string> dicGstin = new Dictionary<string, string>();

        public DataTable tblvoucher_multi = new DataTable();
        public DataTable tblledger_multi = new DataTable();
        public DataTable tblinventory_multi = new DataTable();
        public DataTable dtsale_common = new DataTable();
        public DataTable dtcr_common = new DataTable();

        /// <summary>
        /// Scratch state shared by every stored-procedure call below: each call replaces dicParam
        /// and rebuilds strParm and lpi before executing.
        /// </summary>
        public Dictionary<string, string> dicParam = new Dictionary<string, string>();
        public string strParm = "";
        public string strGstinMsg = "";
        public string ExtraParm = "";
        public string EcomSheetName = "";
        /// <summary>
        /// Each database method replaces this with a new connection, usually one opened for the
        /// financial-year database.
        /// </summary>
        public EvraNia.CommFunctions.dataConnSQL dcngst = new EvraNia.CommFunctions.dataConnSQL();



        public event XLStart OnStart;

        public event XLStatusTextChanged OnStatusTextChanged;

        public event XLSuccess OnSuccess;

        public event XLFailed OnFailed;

        public event XLComplete OnComplete;





        #region "public method"
        /// <summary>
        /// Builds the four-column XlError table first, then does the shared setup.
        /// HttpContext.Current and its Session must be available, because the file paths and the
        /// branch id both come from the current request.
        /// </summary>
        public ClsXLimport(DataSet resultSet)
        {
            tblError = new DataTable();
            tblError.TableName = "XlError";
            tblError.Columns.Add(new DataColumn("Error_Sheet"));
            tblError.Columns.Add(new DataColumn("Error"));
            tblError.Columns.Add(new DataColumn("Error_Column"));
            tblError.Columns.Add(new DataColumn("Error_Row"));
            this.resultSet = resultSet;

            // The path starts with "~", so it resolves from the application root no matter which
            // page created the instance.
            StreamReader reader = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (reader != null)
            {
                string ur = reader.ReadToEnd();
                unt_xl = JsonConvert.DeserializeObject<RootObject>(ur);
            }
            // Dictionary.Add throws on a duplicate key, so every seeded alias must be distinct;
            // lookups on these keys are case-sensitive and exact.
            dic_unit.Add("BILLION OF UNITS", "BOU");
            dic_unit.Add("CANS", "CAN");
            dic_unit.Add("DOZEN", "DOZ");
            dic_unit.Add("DOZENS", "DOZ");
            dic_unit.Add("DRUMS", "DRM");
            dic_unit.Add("DRUM", "DRM");
            dic_unit.Add("GRAMMES", "GMS");
            dic_unit.Add("GRAMS", "GMS");
            dic_unit.Add("LITERS", "LTR");
            dic_unit.Add("KILOLITER", "KLR");
            dic_unit.Add("SQUARE METER", "SQM");
            dic_unit.Add("CUBIC METER", "CBM");
            dic_unit.Add("CUBIC METERS", "CBM");
            dic_unit.Add("CENTIMETER", "CMS");
            dic_unit.Add("CARTON", "CTN");
            dic_unit.Add("CUBIC CENTIMETER", "CCM");

            // MapPath("log") has no "~", so the folder is resolved relative to the current
            // request's directory, not the application root.
            if (!Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("log")))
            {
                Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("log"));
            }
            _gstStartDate = new DateTime(2017, 7, 1);
            if (HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(HttpContext.Current.Session["BranchId"].ToString());
            }

            // Three full tables are read on every construction, from the product database rather
            // than a per-year database.
            EvraNia.CommFunctions.dataConnSQL dcn = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            tblInvalidGstin = dcn.FillDataset("select * from tbl_gst_InvalidGstin", CommandType.Text).Tables[0];
            tblGstnDb = dcn.FillDataset("select * from tbl_gst_GSTNoDb", CommandType.Text).Tables[0];
            tbl_gst_MasterSetup = dcn.FillDataset("select * from tbl_gst_MasterSetup", CommandType.Text).Tables[0];

            if (tbl_gst_MasterSetup.Rows.Count > 0)
            {
                // bool.TryParse accepts "True"/"False" in any case; any other text, such as "1" or
                // an empty value, sets the flag to false.
                if(tbl_gst_MasterSetup.Rows[0]["CheckGSTIN_Site"].ToString()!=null)
                    bool.TryParse(tbl_gst_MasterSetup.Rows[0]["CheckGSTIN_Site"].ToString(), out CheckGSTIN_Site);
                if (tbl_gst_MasterSetup.Rows[0]["CheckXLinvvalue"].ToString() != null)
                    bool.TryParse(tbl_gst_MasterSetup.Rows[0]["CheckXLinvvalue"].ToString(), out CheckXLinvvalue);
            }
        }

        /// <summary>
        /// Only drops references to the cached objects; it opens and closes nothing.
        /// </summary>
        ~ClsXLimport()
        {
            unt_xl = null;
            resultSet = null;
            tblhsn = null;
            tblstate = null;
            tblPort = null;
        }


        /// <summary>
        /// Same setup as the DataSet constructor, except that tblError keeps its column-less
        /// initializer, resultSet stays an empty DataSet, and only CheckGSTIN_Site is read from
        /// master setup, leaving CheckXLinvvalue false.
        /// </summary>
        public ClsXLimport()
        {
            StreamReader reader = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (reader != null)
            {
                string ur = reader.ReadToEnd();
                unt_xl = JsonConvert.DeserializeObject<RootObject>(ur);
            }
            dic_unit.Add("BILLION OF UNITS", "BOU");
            dic_unit.Add("CANS", "CAN");
            dic_unit.Add("DOZEN", "DOZ");
            dic_unit.Add("DOZENS", "DOZ");
            dic_unit.Add("DRUMS", "DRM");
            dic_unit.Add("DRUM", "DRM");
            dic_unit.Add("GRAMMES", "GMS");
            dic_unit.Add("GRAMS", "GMS");
            dic_unit.Add("LITERS", "LTR");
            dic_unit.Add("KILOLITER", "KLR");
            dic_unit.Add("SQUARE METER", "SQM");
            dic_unit.Add("CUBIC METER", "CBM");
            dic_unit.Add("CUBIC METERS", "CBM");
            dic_unit.Add("CENTIMETER", "CMS");
            dic_unit.Add("CARTON", "CTN");
            dic_unit.Add("CUBIC CENTIMETER", "CCM");

            if (!Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("log")))
            {
                Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("log"));
            }
            _gstStartDate = new DateTime(2017, 7, 1);
            if (HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(HttpContext.Current.Session["BranchId"].ToString());
            }

            EvraNia.CommFunctions.dataConnSQL dcn = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            tblInvalidGstin = dcn.FillDataset("select * from tbl_gst_InvalidGstin", CommandType.Text).Tables[0];
            tblGstnDb = dcn.FillDataset("select * from tbl_gst_GSTNoDb", CommandType.Text).Tables[0];
            tbl_gst_MasterSetup = dcn.FillDataset("select * from tbl_gst_MasterSetup", CommandType.Text).Tables[0];

            if (tbl_gst_MasterSetup.Rows.Count > 0 && tbl_gst_MasterSetup.Rows[0]["CheckGSTIN_Site"].ToString() != null)
                bool.TryParse(tbl_gst_MasterSetup.Rows[0]["CheckGSTIN_Site"].ToString(), out CheckGSTIN_Site);
        }

        /// <summary>
        /// Appends one line to the given file. Any IO exception is swallowed, so a logging failure
        /// never interrupts the caller.
        /// </summary>
        public void writeinlog(string path, string content)
        {
            try
            {
                File.AppendAllText(path, content + Environment.NewLine);
            }
            catch { }
        }

        /// <summary>
        /// Stores the period identifiers and the branch only. Units, dic_unit aliases and the
        /// GSTIN/master tables are not loaded, so unit lookups then rely on units.json alone.
        /// </summary>
        public ClsXLimport(string CodeNo, string Period, string Year, string SupplyType)
        {
            _CodeNo = CodeNo;
            _Period = Period;
            _Year = Year;
            _SupplyType = SupplyType;
            if (HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(HttpContext.Current.Session["BranchId"].ToString());
            }
        }


        /// <summary>
        /// Doubles each single quote so the value can sit inside a T-SQL string literal; null
        /// becomes an empty string. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns one batch of UPDATE statements, one per unit, that rewrite goods-item unit text
        /// to its code. For Key "Dozen" and Value "DOZ" it emits: update tbl_gst_GoodsItem set
        /// unit='DOZ' where unit in ('Dozen'); The caller must execute the result.
        /// </summary>
        public string updateUnitValueByText(RootObject obj)
        {
            string strret = "";
            foreach (Unit ut in obj.Units)
            {
                strret = strret + "update tbl_gst_GoodsItem set unit='" + EscapeSql(ut.Value) + "' where unit in ('" + EscapeSql(ut.Key) + "'); ";
            }
            return strret;
        }

        /// <summary>
        /// Reads units.json again on every call rather than using unt_xl, then delegates with the
        /// trimmed text.
        /// </summary>
        public string GetUnitValueByText(string str)
        {
            RootObject obj = new RootObject();
            StreamReader reader = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (reader != null)
            {
                obj = JsonConvert.DeserializeObject<RootObject>(reader.ReadToEnd());
            }
            return GetUnitValueByText(obj, str.Trim());
        }

        /// <summary>
        /// Lookup order: an exact (case-sensitive) dic_unit key, then a case-insensitive match on a
        /// unit's Key, then a case-insensitive match of the text against the unit codes themselves.
        /// Whatever is found, including "", is cached in dic_unit under the trimmed text, and an
        /// empty result is returned as "OTH".
        /// </summary>
        public string GetUnitValueByText(RootObject obj, string str)
        {
            string strret = "";
            if (dic_unit.ContainsKey(str.Trim()))
            {
                dic_unit.TryGetValue(str.Trim(), out strret);
                // A cached miss was stored as "", so repeat lookups of an unknown unit also return
                // "OTH" without scanning the units again.
                if (strret == "")
                    strret = "OTH";
                return strret;
            }
            foreach (Unit ut in obj.Units)
            {
                if (ut.Key.ToLower() == str.Trim().ToLower())
                {
                    strret = ut.Value;
                    break;
                }
            }
            // Fallback for text that is already a code. When longer than 3 characters and
            // hyphenated, only the part before the first '-' is compared: "PCS-PIECES" becomes
            // "PCS" and matches a unit whose Value is PCS.
            if (strret == "" && str.Trim().Length > 0)
            {
                string s1 = str.Trim();
                if (str.Trim().Length > 3 && str.Trim().Contains("-")) s1 = str.Trim().Split('-')[0];
                foreach (Unit ut in obj.Units)
                {
                    if (ut.Value.ToLower() == s1.ToLower())
                    {
                        strret = ut.Value;
                        break;
                    }
                }
            }
            // The ContainsKey check at the top already returned for this key, so Add cannot hit a
            // duplicate here. Empty input also lands here: "" is cached and "OTH" is returned.
            dic_unit.Add(str.Trim(), strret);
            if (strret == "")
                strret = "OTH";
            return strret;
        }




        #region "Common"

        /// <summary>
        /// Reverse lookup from code to unit text, reading units.json on each call.
        /// </summary>
        public string GetUnitTextByValue(string str)
        {
            RootObject obj = new RootObject();
            StreamReader reader = new StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (reader != null)
            {
                obj = JsonConvert.DeserializeObject<RootObject>(reader.ReadToEnd());
            }
            return GetUnitTextByValue(obj, str.Trim());
        }

        /// <summary>
        /// Returns the Key of the first unit whose code matches case-insensitively, or "" when none
        /// does; there is no "OTH" fallback here.
        /// </summary>
        public string GetUnitTextByValue(RootObject obj, string str)
        {
            string strret = "";
            foreach (Unit ut in obj.Units)
            {
                if (ut.Value.ToLower() == str.Trim().ToLower())
                {
                    strret = ut.Key;
                    break;
                }
            }
            
            return strret;
        }

        #endregion
        /// <summary>
        /// Treats the rows as coming from "Excel" when no source is given.
        /// </summary>
        public void TransferSelectedRecords(DataSet data, string codeNo,string year,string Period,string SupplyType,string types)
        {
            TransferSelectedRecords(data, codeNo, year, Period, SupplyType, types,"Excel");
        }
        /// <summary>
        /// data must hold newInvoice, editedInvoice and missingInvoice tables; opinvoice is
        /// optional. Edited and opening rows carry a source column and only rows whose source
        /// equals the effective source are moved.
        /// </summary>
        public void TransferSelectedRecords(DataSet data, string codeNo,string year,string Period,string SupplyType,string types,string src)
        {

            string[] _newInvoice = new string[data.Tables["newInvoice"].Rows.Count];
            string[] _missingInvoice = new string[data.Tables["missingInvoice"].Rows.Count];
            Dictionary<string, string> dicNewMissing = new Dictionary<string, string>();

            string updatequery=string.Empty; string vochtype = "";string stored_prc = ""; string src1 = src;

            // Both sides are lower-cased, so type matching ignores case. An unrecognised type
            // leaves stored_prc and vochtype empty. The three ledger types force the source to
            // "GSTIN" whatever src was passed.
            if (types.ToLower() == "MisMatchAdvance".ToLower())
            { stored_prc = "UpdateSelectedMatchAdvance"; vochtype = "Advance payment invoice pending"; }
            else if (types.ToLower() == "MisMatchAdvanceAmd".ToLower())
            { stored_prc = "UpdateSelectedMatchAdvanceAmd"; vochtype = "Amendment Advance payment invoice pending"; }
            else if (types.ToLower() == "MisMatchAdvanceInv".ToLower())
            { stored_prc = "UpdateSelectedMatchAdvanceInv"; vochtype = "Advance payment invoice Issued"; }
            else if (types.ToLower() == "MisMatchAdvanceInvAmd".ToLower())
            { stored_prc = "UpdateSelectedMisMatchAdvanceInvAmd"; vochtype = "Amendment Advance payment invoice"; }
            else if (types.ToLower() == "CashLedgerMismatch".ToLower())
            { stored_prc = "UpdateSelectedCashLedger"; vochtype = "Cash"; src1 = "GSTIN"; }
            else if (types.ToLower() == "taxliabilityledgermismatch".ToLower())
            { stored_prc = "UpdateSelectedtaxliabilityledger"; vochtype = "Liability"; src1 = "GSTIN"; }
            else if (types.ToLower() == "itcledgermismatch".ToLower())
            { stored_prc = "UpdateSelecteditcledger"; vochtype = "Credit"; src1 = "GSTIN"; }
            else if (types.ToLower() == "MisMatchSale_Amd".ToLower())
            { stored_prc = "UpdateSelectedSalesAmd"; vochtype = "Sales_amd"; }
            else if (types.ToLower() == "MisMatchCr_Amd".ToLower())
            { stored_prc = "UpdateSelectedCr_Amd"; vochtype = "Credit_amd"; }
            else if (types.ToLower() == "ISD_mismatch".ToLower())
            { stored_prc = "SaveMatchMisMatchBulk_ISD"; vochtype = ""; }
            else if (types.ToLower() == "ISDA_mismatch".ToLower())
            { stored_prc = "SaveMatchMisMatchBulk_ISDA"; vochtype = ""; }


            // ISD types take a separate path through the GSTR6 procedure, with "new", "edited" or
            // "missing" as purpose, and skip the summary procedure at the end.
            if (types.ToLower() == "ISD_mismatch".ToLower() || types.ToLower() == "ISDA_mismatch".ToLower())
            {
                if (data.Tables["newInvoice"].Rows.Count > 0)
                {
                    saveMatchMisMatchBulk_GSTR6(data.Tables["newInvoice"], codeNo, year, Period, stored_prc,"new");
                }
                if (data.Tables["editedInvoice"].Rows.Count > 0)
                {
                    DataView edited_dv = data.Tables["editedInvoice"].DefaultView;
                    // The filter keeps only rows whose source column equals the effective source,
                    // e.g. "Excel" or "GSTIN".
                    edited_dv.RowFilter = "source='" + src1 + "'";
                    DataTable edited_table = edited_dv.ToTable();
                    if (edited_table.Rows.Count > 0)
                    {     
                        // The source column is removed so the copied table lines up by position
                        // with the single invid column of the temp table.
                        edited_table.Columns.Remove("source");
                        saveMatchMisMatchBulk_GSTR6(edited_table, codeNo, year, Period, stored_prc,"edited");
                    }
                }
                if (data.Tables["missingInvoice"].Rows.Count > 0)
                {

                    saveMatchMisMatchBulk_GSTR6(data.Tables["missingInvoice"], codeNo, year, Period, stored_prc,"missing");
                }
                return;
            }



            // New and missing rows are passed whole; only edited and opening rows are filtered by
            // source.
            if (data.Tables["newInvoice"].Rows.Count > 0)
            {
                 SaveMatchMisMatchBulk(data.Tables["newInvoice"], codeNo, year, Period,vochtype);

            }

            if (data.Tables["editedInvoice"].Rows.Count > 0)
            {
                DataView edited_dv = data.Tables["editedInvoice"].DefaultView;
                edited_dv.RowFilter = "source='" + src1 + "'";
                DataTable edited_table = edited_dv.ToTable();
                if (edited_table.Rows.Count > 0)
                {
                    edited_table.Columns.Remove("source");
                    SaveMatchMisMatchBulk(edited_table, codeNo, year, Period, vochtype);
                }
            }
            if (data.Tables["missingInvoice"].Rows.Count > 0)
            {
                SaveMatchMisMatchBulk(data.Tables["missingInvoice"], codeNo, year, Period,vochtype);
            }
            if (data.Tables["opinvoice"] != null)
            {
                if (data.Tables["opinvoice"].Rows.Count > 0)
                {
                    // For ledger types, opening rows are not bulk-copied. Each row of the matching
                    // source appends an UPDATE that marks the period's Opening rows of this type
                    // as imported, and the batch runs on the product database.
                    if (stored_prc == "UpdateSelectedCashLedger" || stored_prc == "UpdateSelecteditcledger" || stored_prc == "UpdateSelectedtaxliabilityledger")
                    {
                        foreach (DataRow dr in data.Tables["opinvoice"].Rows)
                        {
                            if (dr["source"].ToString().Trim().ToLower() == src1.Trim().ToLower())
                            {
                                updatequery += "update tbl_GST_XLmismatch set isImp=1  where ";
                                updatequery += "codeNo= '" + EscapeSql(codeNo) + "' and finyear= '" + EscapeSql(year) + "' and period='" + EscapeSql(Period) + "' and Matchtype= 'Opening' and [type]='" + vochtype + "';";
                            }
                        }
                        dcngst = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                        if (updatequery != "done")
                            dcngst.ExecNonQryText(updatequery);
                    }
                    else
                    {
                        // For other types, opening rows go through the same bulk path with
                        // "Opening" passed on as @fieldName.
                        DataView op_dv = data.Tables["opinvoice"].DefaultView;
                        op_dv.RowFilter = "source='" + src1 + "'";
                        DataTable op_table = op_dv.ToTable();
                        if (op_table.Rows.Count > 0)
                        {
                            op_table.Columns.Remove("source");
                            SaveMatchMisMatchBulk(op_table, codeNo, year, Period, vochtype, "Opening");
                        }
                    }
                }
            }

            EvraNia.Function.Function func = new EvraNia.Function.Function();
            string dbname = func.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            // Amendment sales and credit types use their own summary procedure; every other type,
            // ledger types included, uses Usp_Gst_XL_MatchMisMatch.
            string sqr = "Usp_Gst_XL_MatchMisMatch"; 
            if(stored_prc== "UpdateSelectedSalesAmd")  sqr= "Usp_Gst_XL_MatchMisMatch_Amd";
            if(stored_prc== "UpdateSelectedCr_Amd")  sqr= "Usp_Gst_XL_MatchMisMatchCrDr_Amd";


            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_type", stored_prc.ToString());
            dicParam.Add("@client_Id", codeNo.ToString());
            dicParam.Add("@finyear", year.ToString());
            dicParam.Add("@period", Period.ToString());
            dicParam.Add("@supplytype", SupplyType.ToString());
            dicParam.Add("@Type", vochtype.ToString());
            dicParam.Add("@Source", src1.ToString());
            dicParam.Add("@BranchId", _BranchId.ToString());

            // Names and values are filled in the same loop, so name i pairs with value i. For @a=1
            // and @b=2 this gives strParm "@a~@b" and strvalue {"1","2"}.
            strParm = "";
            string[] strvalue = new string[dicParam.Count];
            lpi = 0;
            foreach (var item in dicParam)
            {
                if (strParm == "")
                    strParm = item.Key.ToString();
                else
                    strParm = strParm + "~" + item.Key.ToString();
                strvalue[lpi] = item.Value;
                lpi = lpi + 1;
            }

            // year must be numeric text; Convert.ToInt32 picks the financial-year database and
            // throws on anything else.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
            dcngst.ExecNonQry(sqr, strParm, strvalue);
        }


        /// <summary>
        /// Runs the pre-transfer validation procedure on the given year's database and returns the
        /// DataSet it produces.
        /// </summary>
        public DataSet ValidateResolveData_BeforeTransferToGST(string codeNo,int year, string Period, string nature, string type,string qtype)
        {
            DataSet tbl = new DataSet();
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@qtype", qtype.ToString());
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@year", year.ToString());
            dicParam.Add("@period", Period.ToString());
            dicParam.Add("@Nature", nature.ToString());
            dicParam.Add("@type", type.ToString());
            
            strParm = "";
            string[] strvalue = new string[dicParam.Count];
            lpi = 0;
            foreach (var item in dicParam)
            {
                if (strParm == "")
                    strParm = item.Key.ToString();
                else
                    strParm = strParm + "~" + item.Key.ToString();
                strvalue[lpi] = item.Value;
                lpi = lpi + 1;
            }
            dcngst = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
            return dcngst.FillDataset("usp_gst_XL_ValidateXLDataBeforeTransfer", strParm, strvalue);
        }

        

        #endregion

        public void saveMatchMisMatchBulk_GSTR6(DataTable tbl, string codeNo, string year, string Period, string qury_action , string matchtype )
        {
                dcngst = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
            EvraNia.Function.Function func = new EvraNia.Function.Function();
            string dbname = func.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            Database db = null;
            db = func.GetDatabaseConnection(GSTExtLib.DB.ID, Convert.ToInt32(year));
            // The name uses the first five characters of the session id, e.g. "TblMisabcde" for a
            // session id starting "abcde". Calls from the same session therefore reuse one table,
            // and the session id must be at least five characters long.
            string tmpTbl = "TblMis" + HttpContext.Current.Session.SessionID.ToString().Substring(0, 5);

            string str = "[invid] [varchar](100) COLLATE database_default NULL";

            // The DROP runs inside EXEC within TRY/CATCH, so a missing table is ignored and the
            // CREATE still runs. Dropping first also clears a table left behind when an earlier
            // call failed before its final drop.
            string str1 = "BEGIN TRY" + "\tEXEC ('DROP Table [tempdb].[dbo].[" + tmpTbl + "]') " + "END TRY " +
            "BEGIN CATCH " +
            "END CATCH " +
            " CREATE TABLE [tempdb].[dbo].[" + tmpTbl + "]( " +  str + " ) ";
            DbCommand dbCommand1 = db.GetSqlStringCommand(str1);
            dbCommand1.CommandTimeout = 7200;
            db.ExecuteNonQuery(dbCommand1);

            // The string from GetDatabaseString is the connection string for the bulk copy, and
            // the rows land in the table created just above.
            InsertBulk(tbl, dbname, tmpTbl);

           
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@qury_action", qury_action);
            dicParam.Add("@period", Period);
            dicParam.Add("@codeno", codeNo);
            dicParam.Add("@finyear", year);
            dicParam.Add("@fieldValue", tmpTbl);
            dicParam.Add("@purpose", matchtype);

            strParm = "";
            string[] strvalue = new string[dicParam.Count];
            lpi = 0;
            foreach (var item in dicParam)
            {
                if (strParm == "")
                    strParm = item.Key.ToString();
                else
                    strParm = strParm + "~" + item.Key.ToString();
                strvalue[lpi] = item.Value;
                lpi = lpi + 1;
            }
                dcngst.ExecNonQry("usp_gst_GSTR6ISD_MatchMismatch", strParm, strvalue);

                str1 = null;
                // Drops the temp table after the procedure has read it; the same TRY/CATCH makes
                // this a no-op if the table is already gone.
                str1 = "BEGIN TRY" + "\tEXEC ('DROP Table [tempdb].[dbo].[" + tmpTbl + "]') " + "END TRY " + "BEGIN CATCH " + "END CATCH ";
                    dbCommand1 = null;
                    dbCommand1 = db.GetSqlStringCommand(str1);
                    dbCommand1.CommandTimeout = 7200;
                    db.ExecuteNonQuery(dbCommand1);
            
        }

        public void SaveMatchMisMatchBulk(DataTable tbl, string codeNo, string year, string Period, string vochtype)
        {
            SaveMatchMisMatchBulk(tbl, codeNo, year, Period, vochtype, "");
        }


        public void SaveMatchMisMatchBulk(DataTable tbl, string codeNo, string year, string Period, string vochtype, string matchtype)
        {
            dcngst = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
            EvraNia.Function.Function func = new EvraNia.Function.Function();
            string dbname = func.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            Database db = null;
            db = func.GetDatabaseConnection(GSTExtLib.DB.ID, Convert.ToInt32(year));
            string tmpTbl = "TblMis" + HttpContext.Current.Session.SessionID.ToString().Substring(0, 5);

            string str = "[invid] [varchar](100) COLLATE database_default NULL";
             
            string str1 =  "BEGIN TRY" + "\tEXEC ('DROP Table [tempdb].[dbo].[" + tmpTbl + "]') " + "END TRY " +
            "BEGIN CATCH " +
            "END CATCH " +
            " CREATE TABLE [tempdb].[dbo].[" + tmpTbl + "]( " + str + " ) ";
            DbCommand dbCommand1 = db.GetSqlStringCommand(str1);
            dbCommand1.CommandTimeout = 7200;
            db.ExecuteNonQuery(dbCommand1);

            InsertBulk(tbl, dbname, tmpTbl);


            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_type", "SaveMatchMisMatchBulk");
            dicParam.Add("@period", Period.ToString());
            dicParam.Add("@client_Id", codeNo.ToString());
            dicParam.Add("@finyear", year.ToString());
            dicParam.Add("@fieldValue", tmpTbl.ToString());
            dicParam.Add("@type", vochtype.ToString());
            dicParam.Add("@BranchId", _BranchId.ToString());
            // Added only for a non-empty match type; "Opening" is the value passed for opening
            // rows.
            if (matchtype != "")
                dicParam.Add("@fieldName", matchtype.ToString());

            strParm = "";
            string[] strvalue = new string[dicParam.Count];
            lpi = 0;
            foreach (var item in dicParam)
            {
                if (strParm == "")
                    strParm = item.Key.ToString();
                else
                    strParm = strParm + "~" + item.Key.ToString();
                strvalue[lpi] = item.Value;
                lpi = lpi + 1;
            }
            dcngst.ExecNonQry("Usp_Gst_XL_MatchMisMatch_DetailAmd", strParm, strvalue);

            str1 = null;
            str1 = "BEGIN TRY" + "\tEXEC ('DROP Table [tempdb].[dbo].[" + tmpTbl + "]') " + "END TRY " + "BEGIN CATCH " + "END CATCH ";
            dbCommand1 = null;
            dbCommand1 = db.GetSqlStringCommand(str1);
            dbCommand1.CommandTimeout = 7200;
            db.ExecuteNonQuery(dbCommand1);


        }





        /// <summary>
        /// Copies every row of dt into tempdb..tablename, mapping columns by position because no
        /// mappings are set.
        /// </summary>
        private void InsertBulk(DataTable dt, string Constr, string tablename)
        {
            using (SqlBulkCopy sqlBulkcpy = new SqlBulkCopy(Constr))
            {
                sqlBulkcpy.DestinationTableName = "tempdb.." + tablename;


                // The page's script timeout is raised to the maximum for the copy and put back to
                // its saved value afterwards; the bulk-copy timeout is also set to int.MaxValue
                // seconds.
                int _int = HttpContext.Current.Server.ScriptTimeout;
                HttpContext.Current.Server.ScriptTimeout = int.MaxValue;
                sqlBulkcpy.BulkCopyTimeout = int.MaxValue;
                //Writting the content of Table to Sql Server DB
                sqlBulkcpy.WriteToServer(dt);
                HttpContext.Current.Server.ScriptTimeout = _int;
                sqlBulkcpy.Close();
            }
        }

        #region"newimport"
        #region"checkmethod"

        public DataSet checkgstin_mismatchamd_crdr(string codeNo, int year, string Period, string curPeriod, string qtype,string amdyear)
        {
            DataSet tbl = new DataSet();

            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_type", qtype.ToString());
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@year", year.ToString());
            dicParam.Add("@period", Period.ToString());
            dicParam.Add("@CurPeriod", curPeriod.ToString());
            dicParam.Add("@isAmend", true.ToString());
            dicParam.Add("@amdyear", amdyear.ToString());

            strParm = "";
            string[] strvalue = new string[dicParam.Count];
            lpi = 0;
            foreach (var item in dicParam)
            {
                if (strParm == "")
                    strParm = item.Key.ToString();
                else
                    strParm = strParm + "~" + item.Key.ToString();
                strvalue[lpi] = item.Value;
                lpi = lpi + 1;
            }
            dcngst = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID,  year);
            return dcngst.FillDataset("usp_gst_XL_CheckDuplicate_Invoice", strParm, strvalue);
        }

        #endregion
        #region "import"
        /// <summary>
        /// This chain of overloads fills in one default at each step: source "Excel", an empty
        /// mismatch type, isImport true, issetselection true, and finally the same year as the
        /// amendment year.
        /// </summary>
        public void TransferSelectedRecords_amd(DataSet data, string codeNo, string year, string Period, string OrgPeriod, string SupplyType, string action_type)
        {
            TransferSelectedRecords_amd(data, codeNo, year, Period, OrgPeriod, SupplyType, action_type,"Excel");
        }
        public void TransferSelectedRecords_amd(DataSet data, string codeNo, string year, string Period, string OrgPeriod, string SupplyType, string action_type, string src)
        {
            TransferSelectedRecords_amd(data, codeNo, year, Period, OrgPeriod, SupplyType, action_type, src, "");
        }

        public void TransferSelectedRecords_amd(DataSet data, string codeNo, string year, string Period, string OrgPeriod, string SupplyType, string action_type, string src,string MisMatchType)
        {
            TransferSelectedRecords_amd(data, codeNo, year, Period, OrgPeriod, SupplyType, action_type, src, MisMatchType,true);
        }

        public void TransferSelectedRecords_amd(DataSet data, string codeNo, string year, string Period, string OrgPeriod, string SupplyType, string action_type, string src, string MisMatchType,bool isImport)
        {
            TransferSelectedRecords_amd(data, codeNo, year, Period, OrgPeriod, SupplyType, action_type, src, MisMatchType, isImport, true);
        }
        
        public void TransferSelectedRecords_amd(DataSet data, string codeNo, string year, string Period, string OrgPeriod, string SupplyType, string action_type, string src, string MisMatchType, bool isImport,bool issetselection)
        {
            // The last argument repeats year, so the amendment year defaults to the working year.
            TransferSelectedRecords_amd(data, codeNo, year, Period, OrgPeriod, SupplyType, action_type, src, MisMatchType, isImport, issetselection, year);

        }

        #endregion



        #endregion
    }
}
