/*
 * Detects GST invoice mismatches and imports spreadsheet data against a SQL database.
 * CreateMismatchXL and CreateMismatchXL_Amd pack their arguments into a "~"-joined parameter list,
 * call a stored procedure, and set an out Flag to say whether any mismatch rows came back.
 * TransferSelectedRecords_amd writes the user's chosen invoices back as flag updates and can rerun
 * the amendment procedure. XLImport reads a workbook, checks its header sheet against the client,
 * passes the sheets to a second ClsXLimport for row import, then runs data comparisons and advance
 * mismatch checks in a fixed order before finalising. The methods share the instance fields
 * dicParam, strParm, lpi and dcngst, and each call rebuilds them from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraNia.Function;
using EvraNia.CommFunctions;
using System.IO;
using System.Data;
using Excel;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        /// <summary>
        /// CreateMismatchXL uses this procedure by default and switches to one of the three below
        /// only for specific action names.
        /// </summary>
        private const string proc_MatchMisMatch = "Usp_Gst_XL_MatchMisMatch";
        private const string proc_MatchMisMatch_Amd = "Usp_Gst_XL_MatchMisMatch_Amd";
        private const string proc_MatchMisMatchCrDr_Amd = "Usp_Gst_XL_MatchMisMatchCrDr_Amd";
        private const string proc_usp_gst_GSTR6ISD_MatchMismatch = "usp_gst_GSTR6ISD_MatchMismatch";

        /// <summary>
        /// Makes a value usable inside a single-quoted SQL literal by doubling each apostrophe, so
        /// O'Neil becomes O''Neil. A null input gives an empty string, which turns a condition like
        /// codeNo='' into a match on blank codes rather than an error.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a value into an integer SQL literal, or the bare keyword NULL when it does not
        /// parse as a long. For example, "2023" gives 2023, "007" gives 7, and "Q1" gives NULL. A
        /// comparison such as period=NULL then matches no rows, so unparsable periods update
        /// nothing.
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        /// <summary>
        /// Writes the user's selection from the mismatch screen back to the database. It builds one
        /// batch of semicolon-separated UPDATE statements from the DataSet tables newInvoice,
        /// editedInvoice and missingInvoice, and the action type decides which table and flag
        /// column are touched. When isImport is set it then calls the amendment mismatch procedure
        /// with the same filters. The DataSet must contain newInvoice and missingInvoice for every
        /// action, and editedInvoice for every action except the B2CS one.
        /// </summary>
        public void TransferSelectedRecords_amd(DataSet data, string codeNo, string year, string Period, string OrgPeriod, string SupplyType, string action_type, string src, string MisMatchType, bool isImport, bool issetselection, string amdYear)
        {
            string[] arrnewInvId = new string[data.Tables["newInvoice"].Rows.Count];
            string[] arrmissInvId = new string[data.Tables["missingInvoice"].Rows.Count];
            string sqlCondition = string.Empty;
            string Type = "";
            string source = src; string action = action_type;
            action = action_type;
            // Text values are escaped and numeric ones are normalised once up front. Every
            // statement below embeds these strings directly instead of passing them as parameters.
            string sqlCodeNo = SqlText(codeNo);
            string sqlYear = SqlNumber(year);
            string sqlOrgPeriod = SqlNumber(OrgPeriod);
            // Action names are compared case-insensitively. Type stays empty when none of these
            // names match, so the isImp updates in the final branch then filter on [type]=''.
            if (action.ToLower() == "UpdateSelectedMatchAdvance".ToLower())
            {
                Type = "Advance payment invoice pending";
            }
            else if (action.ToLower() == "UpdateSelectedMatchAdvanceInv".ToLower())
            {
                Type = "Advance payment invoice Issued";
            }
            else if (action.ToLower() == "UpdateSelectedMisMatchSale".ToLower() || action.ToLower() == "UpdateSelectedMisMatchSale_B2CS".ToLower())
            {
                Type = "Sales";
            }
            // B2CS selection works per nature rather than per invoice. It clears trans for every
            // invoice of the type and period, then sets it to Y on every b2cs row, whatever rows
            // the DataSet holds.
            if (action.ToLower() == "UpdateSelectedMisMatchSale_B2CS".ToLower())
            {
                sqlCondition += "update tbl_gst_ListOfInvoice set trans=''  where ";
                sqlCondition += string.Format("codeNo= '{0}' and period={1} and [type]='{2}';", sqlCodeNo, sqlOrgPeriod, Type);
                sqlCondition += "update tbl_gst_ListOfInvoice set trans='Y'  where ";
                sqlCondition += string.Format("codeNo= '{0}' and period={1} and [type]='{2}' and nature='b2cs';", sqlCodeNo, sqlOrgPeriod, Type);
            }
            else if (action.ToLower() == "UpdateSelectedMisMatchSale".ToLower())
            {
                // The type-wide reset must come before the per-invoice updates. Otherwise invoices
                // that were selected earlier but are deselected now would keep trans='Y'.
                sqlCondition += "update tbl_gst_ListOfInvoice set trans=''  where ";
                sqlCondition += string.Format("codeNo= '{0}' and period={1} and [type]='{2}';", sqlCodeNo, sqlOrgPeriod, Type);
                foreach (DataRow dr in data.Tables["newInvoice"].Rows)
                {
                    sqlCondition += "update tbl_gst_ListOfInvoice set trans='Y'  where ";
                    sqlCondition += string.Format("codeNo= '{0}' and period={1} and invid= '{2}' and [type]='{3}';", sqlCodeNo, sqlOrgPeriod, SqlText(dr["invid"].ToString()), Type); // OrgPeriod Added
                }
                foreach (DataRow dr in data.Tables["editedInvoice"].Rows)
                {
                    // Edited rows count only when their source column equals the caller's src
                    // after trimming and case folding. For example, " Excel" matches "excel",
                    // while rows from other sources are left unflagged.
                    if (dr["source"].ToString().Trim().ToLower() == source.Trim().ToLower())
                    {
                        sqlCondition += "update tbl_gst_ListOfInvoice set trans='Y'  where ";
                        sqlCondition += string.Format("codeNo= '{0}' and period={1} and invid= '{2}' and [type]='{3}';", sqlCodeNo, sqlOrgPeriod, SqlText(dr["invid"].ToString()), Type); // OrgPeriod Added
                    }
                }
            }
            else if (action.ToLower() == "UpdateSelectedMisMatchCrDr".ToLower())
            {
                // Credit and debit notes are matched under both spaced and unspaced spellings of
                // the type, so rows stored either way are reset and re-flagged together.
                sqlCondition += "update tbl_gst_ListOfInvoice set trans=''  where ";
                sqlCondition += string.Format("codeNo= '{0}' and period={1} and [type] in ('Credit Note','Debit Note','CreditNote','DebitNote');", sqlCodeNo, sqlOrgPeriod);
                foreach (DataRow dr in data.Tables["newInvoice"].Rows)
                {
                    sqlCondition += "update tbl_gst_ListOfInvoice set trans='Y'  where ";
                    sqlCondition += string.Format("codeNo= '{0}' and period={1} and invid= '{2}' and [type] in ('Credit Note','Debit Note','CreditNote','DebitNote');", sqlCodeNo, sqlOrgPeriod, SqlText(dr["invid"].ToString()));
                }
                foreach (DataRow dr in data.Tables["editedInvoice"].Rows)
                {
                    if (dr["source"].ToString().Trim().ToLower() == source.Trim().ToLower())
                    {
                        sqlCondition += "update tbl_gst_ListOfInvoice set trans='Y'  where ";
                        sqlCondition += string.Format("codeNo= '{0}' and period={1} and invid= '{2}' and [type] in ('Credit Note','Debit Note','CreditNote','DebitNote');", sqlCodeNo, sqlOrgPeriod, SqlText(dr["invid"].ToString()));
                    }
                }
            }
            else
            {
                // Other actions mark rows of the mismatch table as imported instead of toggling
                // trans. These updates also filter on finyear, which becomes NULL and matches
                // nothing if year is not numeric.
                foreach (DataRow dr in data.Tables["newInvoice"].Rows)
                {
                    sqlCondition += "update tbl_GST_XLmismatch set isImp=1  where ";
                    sqlCondition += string.Format("codeNo= '{0}' and finyear= {1} and period={2} and invid= '{3}' and [type]='{4}';", sqlCodeNo, sqlYear, sqlOrgPeriod, SqlText(dr["invid"].ToString()), Type); // OrgPeriod Added
                }
                foreach (DataRow dr in data.Tables["editedInvoice"].Rows)
                {
                    if (dr["source"].ToString().Trim().ToLower() == source.Trim().ToLower())
                    {
                        sqlCondition += "update tbl_GST_XLmismatch set isImp=1  where ";
                        sqlCondition += string.Format("codeNo= '{0}' and finyear= {1} and period={2} and invid= '{3}' and [type]='{4}';", sqlCodeNo, sqlYear, sqlOrgPeriod, SqlText(dr["invid"].ToString()), Type); // OrgPeriod Added
                    }
                }
                foreach (DataRow dr in data.Tables["missingInvoice"].Rows)
                {
                    sqlCondition += "update tbl_GST_XLmismatch set isImp=1  where ";
                    sqlCondition += string.Format("codeNo= '{0}' and finyear= {1} and period={2} and invid= '{3}' and [type]='{4}';", sqlCodeNo, sqlYear, sqlOrgPeriod, SqlText(dr["invid"].ToString()), Type); // OrgPeriod Added
                }
                // With no rows in any of the three tables the batch is empty and the method
                // returns, so isImport is never acted on in this case.
                if (sqlCondition.Length == 0) { return; }
                // This batch runs on the connection built from the software id with year argument
                // 0, not on the year-specific database used below.
                dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                if (issetselection) { dcngst.ExecNonQryText(sqlCondition); }
                // The "done" marker keeps the year-database execution below from running this
                // batch a second time, while still letting the isImport step go ahead.
                sqlCondition = "done";
            }
            // The three trans branches always add a reset statement, so for them this check never
            // returns.
            if (sqlCondition.Length == 0) { return; }
            // Convert.ToInt32 throws FormatException for a non-numeric year, and that exception
            // reaches the caller because this method has no catch.
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
            // When issetselection is false the statements are built but never sent, so only the
            // procedure call below can have an effect.
            if (issetselection && sqlCondition != "done") { dcngst.ExecNonQryText(sqlCondition); }
            if (isImport == true)
            {
                Function func = new Function();
                string connStr = func.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
                dicParam = new Dictionary<string, string>();
                dicParam.Add("@action_type", action.ToString());
                dicParam.Add("@client_Id", codeNo.ToString());
                dicParam.Add("@finyear", year.ToString());
                dicParam.Add("@period", Period.ToString());
                dicParam.Add("@OrgPeriod", OrgPeriod.ToString());
                dicParam.Add("@supplytype", SupplyType.ToString());
                dicParam.Add("@Type", Type.ToString());
                dicParam.Add("@Source", source.ToString());
                dicParam.Add("@AmdYear", amdYear.ToString());// Amendment Update
                dicParam.Add("@BranchId", _BranchId.ToString());
                // An empty MisMatchType is left out of the parameter list entirely rather than
                // sent as an empty string.
                if (MisMatchType != "") { dicParam.Add("@MisMatchType", MisMatchType.ToString()); }
                strParm = "";
                string[] paramValue = new string[dicParam.Count];
                lpi = 0;
                // Keys are joined with "~" and values go into a parallel array in the same pass,
                // so position i in paramValue always belongs to the i-th name in strParm.
                foreach (KeyValuePair<string, string> subitem in dicParam)
                {
                    if (strParm == "") { strParm = subitem.Key.ToString(); } else { strParm = strParm + "~" + subitem.Key.ToString(); }
                    paramValue[lpi] = subitem.Value;
                    lpi += 1;
                }
                dcngst.ExecNonQry("Usp_Gst_XL_MatchMisMatch_DetailAmd", strParm, paramValue);
            }
        }

        /// <summary>
        /// Reuses year as the amendment year and sends no mismatch type.
        /// </summary>
        public DataSet CreateMismatchXL_Amd(string codeNo, string year, string Period, string SupplyType, string action_type, string invid, string type, string source, ExecutionSource Src, bool isImportMisMatch)
        {
            bool f = false;
            return CreateMismatchXL_Amd(codeNo, year, Period, SupplyType, action_type, invid, type, source, Src, isImportMisMatch, out f, year, "");
        }
        public DataSet CreateMismatchXL_Amd(string codeNo, string year, string Period, string SupplyType, string action_type, string invid, string type, string source, ExecutionSource Src, bool isImportMisMatch, string MisMatchType)
        {
            bool f = false;
            return CreateMismatchXL_Amd(codeNo, year, Period, SupplyType, action_type, invid, type, source, Src, isImportMisMatch, out f, year, MisMatchType);
        }
        /// <summary>
        /// Lets the caller give an amendment year that differs from the financial year.
        /// </summary>
        public DataSet CreateMismatchXL_Amd(string codeNo, string year, string Period, string SupplyType, string action_type, string invid, string type, string source, ExecutionSource Src, bool isImportMisMatch, string amdYear, string MisMatchType)
        {
            bool f = false;
            return CreateMismatchXL_Amd(codeNo, year, Period, SupplyType, action_type, invid, type, source, Src, isImportMisMatch, out f, amdYear, MisMatchType);
        }

        /// <summary>
        /// Create MisMatch
        /// </summary>
        /// <param name="codeNo">Client Code</param>
        /// <param name="Year">FY Selected</param>
        /// <param name="Period">Month</param>
        /// <param name="SupplyType">Inward or Outward</param> 
        /// <param name="action_type"><para>MisMatchSale_Amd,</para>
        /// <para>MisMatchPurchase_Amd</para>,
        /// <para>MisMatchCr_Amd</para>,
        /// <para>MisMatchDr_Amd</para></param>
        /// <param name="invid">INVID of Invoice</param>
        /// <param name="type">Type</param>
        /// <param name="source">Excel or Tally</param>
        /// <param name="Src">For UI Apps  =  UI</param>
        /// <returns></returns>
        public DataSet CreateMismatchXL_Amd(string codeNo, string year, string Period, string SupplyType, string action_type, string invid, string type, string source, ExecutionSource Src, bool isImportMisMatch, out bool Flag, string amdYear, string MisMatchType)
        {
            // Progress events fire only for the Exe execution source. Other sources get the result
            // through the returned DataSet and Flag alone.
            if (Src == ExecutionSource.Exe)
            {
                OnStatusTextChanged(new XLStatusTextChangedEventArgs(string.Concat("creating mismatch for \"", type.ToLower(), "\"")));
            }
            DataSet data = new DataSet();
            Function func = new Function();
            string connStr = func.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_type", action_type.ToString());
            dicParam.Add("@client_Id", codeNo.ToString());
            dicParam.Add("@finyear", year.ToString());
            dicParam.Add("@period", Period.ToString());
            dicParam.Add("@supplytype", SupplyType.ToString());
            dicParam.Add("@Source", source.ToString());
            dicParam.Add("@AmdYear", amdYear.ToString());
            dicParam.Add("@BranchId", _BranchId.ToString());
            dicParam.Add("@annPeriod", __AnnPeriod.ToString());

            // The filters are optional. An invid of "0" means all invoices and an empty type means
            // all types, and in both cases the parameter is omitted. isImportMisMatch is sent, as
            // "0", only when it is false.
            if (invid != "0") { dicParam.Add("@InvId", invid.ToString()); }
            if (type != "") { dicParam.Add("@type", type.ToString()); }
            if (!isImportMisMatch) { dicParam.Add("@isImportMisMatch", 0.ToString()); }
            if (MisMatchType != "") { dicParam.Add("@MisMatchType", MisMatchType.ToString()); }

            strParm = "";
            string[] paramValue = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> subitem in dicParam)
            {
                if (strParm == "") { strParm = subitem.Key.ToString(); } else { strParm = strParm + "~" + subitem.Key.ToString(); }
                paramValue[lpi] = subitem.Value;
                lpi += 1;
            }
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
            data = dcngst.FillDataset("Usp_Gst_XL_MatchMisMatch_DetailAmd", strParm, paramValue);
            // Rows are totalled across every result table, so a single row in any table counts as
            // a mismatch.
            int count = 0; // AnnualDetails (monthly count)
            foreach (System.Data.DataTable dt in data.Tables)
            {
                count += dt.Rows.Count;
            }
            // Flag is false when mismatches exist and true when the result is empty, so callers
            // continue only on true. For Exe runs a mismatch also raises OnComplete here, and the
            // caller is expected to stop.
            if (count > 0)
            {
                if (Src == ExecutionSource.Exe)
                {
                    OnStatusTextChanged(new XLStatusTextChangedEventArgs("mismatch found"));
                    OnStatusTextChanged(new XLStatusTextChangedEventArgs("process stopped due user action required"));
                    OnComplete(new XLCompleteEventArgs());
                }
                Flag = false;
            }
            else
            {
                if (Src == ExecutionSource.Exe)
                {
                    OnStatusTextChanged(new XLStatusTextChangedEventArgs("no mismatch found"));
                }
                Flag = true;
            }
            return data;
        }

        /// <summary>
        /// This chain of overloads fills in defaults one at a time: invid "0", empty voucher type,
        /// source "Excel", isImportMisMatch true, and finally the Software execution source with
        /// the Flag discarded.
        /// </summary>
        public DataSet CreateMismatchXL(String codeNo, String year, String Period, String SupplyType, string types)
        {
            return CreateMismatchXL(codeNo, year, Period, SupplyType, types, "0");
        }
        public DataSet CreateMismatchXL(String codeNo, String year, String Period, String SupplyType, string types, string invid)
        {
            return CreateMismatchXL(codeNo, year, Period, SupplyType, types, invid, "");
        }
        public DataSet CreateMismatchXL(String codeNo, String year, String Period, String SupplyType, string types, string invid, string vochtype)
        {
            return CreateMismatchXL(codeNo, year, Period, SupplyType, types, invid, vochtype, "Excel");
        }
        public DataSet CreateMismatchXL(String codeNo, String year, String Period, String SupplyType, string types, string invid, string vochtype, string source)
        {
            return CreateMismatchXL(codeNo, year, Period, SupplyType, types, invid, vochtype, source, true);
        }
        /// <summary>
        /// Takes isImportMisMatch in the slot where other overloads take invid, and always searches
        /// all invoices.
        /// </summary>
        public DataSet CreateMismatchXL(string codeNo, string year, string Period, string SupplyType, string types, bool isImportMisMatch, string vochtype, string source)
        {
            return CreateMismatchXL(codeNo, year, Period, SupplyType, types, "0", vochtype, source, isImportMisMatch);
        }
        public DataSet CreateMismatchXL(string codeNo, string year, string Period, string SupplyType, string types, string invid, string vochtype, string source, bool isImportMisMatch)
        {
            bool flag;
            DataSet data = CreateMismatchXL(codeNo, year, Period, SupplyType, types, invid, vochtype, source, ExecutionSource.Software, isImportMisMatch, out flag);
            return data;
        }
        public DataSet CreateMismatchXL(String codeNo, String year, String Period, String SupplyType, string types, string invid, string vochtype, string source, ExecutionSource Src, out bool Flag)
        {
            bool isImportMisMatch = true;
            return CreateMismatchXL(codeNo, year, Period, SupplyType, types, invid, vochtype, source, Src, isImportMisMatch, out Flag);
        }

        /// <summary>
        /// Create MisMatch
        /// </summary>
        /// <param name="codeNo"></param>
        /// <param name="Year"></param>
        /// <param name="Period"></param>
        /// <param name="SupplyType"></param>
        /// <param name="types"></param>
        /// <param name="invid"></param>
        /// <param name="vochtype"></param>
        /// <param name="source"></param>
        /// <param name="Src"></param>
        /// <returns></returns>
        public DataSet CreateMismatchXL(string codeNo, string year, string Period, string SupplyType, string types, string invid, string vochtype, string source, ExecutionSource Src, bool isImportMisMatch, out bool Flag)
        {
            if (Src == ExecutionSource.Exe)
            {
                OnStatusTextChanged(new XLStatusTextChangedEventArgs(string.Concat("creating mismatch for \"", vochtype.ToLower(), "\"")));
            }
            DataSet data = new DataSet();
            Function func = new Function();
            string connStr = func.GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            // Selects the procedure by action name, ignoring case. The names tested are all
            // different, so at most one override applies; for example "misMatchCr_amd" selects the
            // credit and debit amendment procedure.
            string uspProc = proc_MatchMisMatch;
            if (types.ToLower() == "MisMatchSale_Amd".ToLower())
            {
                uspProc = proc_MatchMisMatch_Amd;
            }
            if (types.ToLower() == "MisMatchCr_Amd".ToLower())
            {
                uspProc = proc_MatchMisMatchCrDr_Amd;
            }
            if (types.ToLower() == "ISD_mismatch".ToLower() || types.ToLower() == "ISDA_mismatch".ToLower())
            {
                uspProc = proc_usp_gst_GSTR6ISD_MatchMismatch;
            }
            dicParam = new Dictionary<string, string>();
            // The ISD procedure uses its own parameter names and receives neither supply type,
            // branch, invoice nor type filters. vochtype and invid are therefore ignored for ISD
            // actions.
            if (uspProc == proc_usp_gst_GSTR6ISD_MatchMismatch)
            {
                dicParam.Add("@qury_action", types.ToString());
                dicParam.Add("@codeno", codeNo.ToString());
                dicParam.Add("@finyear", year.ToString());
                dicParam.Add("@period", Period.ToString());
                dicParam.Add("@Source", source.ToString());
            }
            else  //366
            {
                dicParam.Add("@action_type", types.ToString());
                dicParam.Add("@client_Id", codeNo.ToString());
                dicParam.Add("@finyear", year.ToString());
                dicParam.Add("@period", Period.ToString());
                dicParam.Add("@supplytype", SupplyType.ToString());
                dicParam.Add("@Source", source.ToString());
                dicParam.Add("@BranchId", _BranchId.ToString());
                if (invid != "0") { dicParam.Add("@InvId", invid.ToString()); }
                if (vochtype != "") { dicParam.Add("@type", vochtype.ToString()); }
                // Here a false value is sent as bool.ToString(), which is the text "False",
                // whereas CreateMismatchXL_Amd sends "0".
                if (!isImportMisMatch) { dicParam.Add("@isImportMisMatch", isImportMisMatch.ToString()); }
            }
            strParm = "";
            string[] paramValue = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> subitem in dicParam)
            {
                if (strParm == "") { strParm = subitem.Key.ToString(); } else { strParm = strParm + "~" + subitem.Key.ToString(); }
                paramValue[lpi] = subitem.Value;
                lpi += 1;
            }
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
            data = dcngst.FillDataset(uspProc, strParm, paramValue);
            // The rule is the same as in the amendment variant: any row in any returned table
            // means a mismatch and sets Flag to false.
            int count = 0;
            foreach (System.Data.DataTable dt in data.Tables)
            {
                count += dt.Rows.Count;
            }
            if (count > 0)
            {
                if (Src == ExecutionSource.Exe)
                {
                    OnStatusTextChanged(new XLStatusTextChangedEventArgs("mismatch found"));
                    OnStatusTextChanged(new XLStatusTextChangedEventArgs("process stopped due user action required"));
                    OnComplete(new XLCompleteEventArgs());
                }
                Flag = false;
            }
            else
            {
                if (Src == ExecutionSource.Exe)
                {
                    OnStatusTextChanged(new XLStatusTextChangedEventArgs("no mismatch found"));
                }
                Flag = true;
            }
            return data;
        }

        /// <summary>
        /// The query-type number picks the branch of usp_gst_invoicerevcrd. The "~" list names the
        /// parameters in the same order as the values that follow.
        /// </summary>
        public DataSet getTallyAdvRed(string codeNo, int year, int Period)
        {
            DataSet data = new DataSet();
            data = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year)).FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@finyear~@period", 1, codeNo, year, Period);
            return data;
        }
        /// <summary>
        /// year only selects the database connection here and is not passed to the procedure.
        /// </summary>
        public DataSet getTallyAdvanceReceived(string codeNo, int year, int Period, int autoid)
        {
            DataSet data = new DataSet();
            data = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year)).FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@period~@autoid", 5, codeNo, Period, autoid);
            return data;
        }
        /// <summary>
        /// Runs the procedure for its side effect and reads no result back.
        /// </summary>
        public void setTallyAdvanceInTemp(string codeNo, int year, int Period)
        {
            dataConnSQL dcng;
            dcng = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
            dcng.ExecNonQry("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@period", 6, codeNo, Period);
            return;
        }
        public DataSet getAdvRecDetails(int autoid, int year)
        {
            DataSet data = new DataSet();
            data = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year)).FillDataset("usp_gst_invoicerevcrd", "@qrytype~@autoid", 3, autoid);
            return data;
        }
        /// <summary>
        /// With no action id given, it defaults to "8".
        /// </summary>
        public DataSet exportXL(string codeNo, string year, string Period, string SupplyType)
        {
            return exportXL(codeNo, year, Period, SupplyType, "8");
        }
        /// <summary>
        /// Calls the import procedure through the shared parameter fields and returns whatever
        /// tables it produces.
        /// </summary>
        public DataSet exportXL(string codeNo, string year, string Period, string SupplyType, string action_id)
        {
            DataSet data = new DataSet();

            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_id", action_id.ToString());
            dicParam.Add("@client_Id", codeNo.ToString());
            dicParam.Add("@finyear", year.ToString());
            dicParam.Add("@period", Period.ToString());
            dicParam.Add("@supplytype", SupplyType.ToString());
            strParm = "";
            string[] paramValue = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> subitem in dicParam)
            {
                if (strParm == "") { strParm = subitem.Key.ToString(); } else { strParm = strParm + "~" + subitem.Key.ToString(); }
                paramValue[lpi] = subitem.Value;
                lpi += 1;
            }
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(year));
            data = dcngst.FillDataset("Usp_Gst_XL_Import", strParm, paramValue);
            return data;
        }

        /// <summary>
        /// Import XL From Path
        /// </summary>
        /// <param name="CodeNo">Code</param>
        /// <param name="Year">FY</param>
        /// <param name="Period">Month</param>
        /// <param name="SupplyType">Inward or Outward Supply</param>
        /// <param name="XLfileNamewithPath">File Name with Path</param>
        /// <param name="fileExt">File Extension</param>
        /// <returns>Fail/Success/Error Message</returns>
        public string XLImport(string CodeNo, string Year, string Period, string SupplyType, string XLfileNamewithPath, string fileExt, ExecutionSource ExecSource)
        {
            try
            {
                // _Year is not assigned here. The event, the row import and the comparisons all
                // use the _Year already held by this instance, and the Year argument only feeds
                // the financial-year check below.
                _CodeNo = CodeNo;
                _Period = Period;
                _SupplyType = SupplyType;
                _XLfileNamewithPath = XLfileNamewithPath;
                _fileExt = fileExt;
                XLStartEventArgs arg = new XLStartEventArgs(_CodeNo, _Year, _Period, _XLfileNamewithPath, _fileExt, _SupplyType);
                OnStart(arg);
                ImportExportLibrary.ExcelLib excelLib = new ImportExportLibrary.ExcelLib();

                DataSet dsExcel = new DataSet();
                DataTable dtExcel = new DataTable();
                // The extension is tested with Contains. For .xlsx files ExcelDataReader turns
                // each sheet into a table, and dtExcel stays empty until the GSTIN sheet is picked
                // out further down.
                if (fileExt.Contains(".xlsx"))
                {
                    FileStream stream = File.Open(XLfileNamewithPath, FileMode.Open, FileAccess.Read);
                    IExcelDataReader excelReader2007 = ExcelReaderFactory.CreateOpenXmlReader(stream);
                    dsExcel = excelReader2007.AsDataSet();
                    stream.Close();
                }
                else
                {
                    // Other files are copied in full into a MemoryStream using a 4096-byte buffer.
                    // The position is reset to 0 so that FillExcelInDs reads from the first byte.
                    // The header table is read separately by sheet name "GSTIN".
                    var bytein = File.ReadAllBytes(XLfileNamewithPath);
                    byte[] buffer = new byte[4096];
                    FileStream inputStream = File.Open(XLfileNamewithPath, FileMode.Open, FileAccess.Read);

                    using (MemoryStream outputStream = new MemoryStream())
                    {
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(inputStream, outputStream, buffer);
                        outputStream.Position = 0;

                        dsExcel = excelLib.FillExcelInDs(outputStream);
                        dtExcel = excelLib.FillExcelInTable(XLfileNamewithPath, "GSTIN", true);
                    }
                    inputStream.Close();
                }
                // A workbook must have at least eight sheets. Fewer is rejected with an empty
                // return string rather than "Fail".
                if (dsExcel.Tables.Count < 8)
                {
                    OnFailed(new XLFailedEventArgs("Please choose correct excel file for import !"));
                    OnComplete(new XLCompleteEventArgs());
                    return "";
                }
                if (dsExcel.Tables[1].Rows.Count > 0)
                {
                    // The second sheet must have rows, and the cell at row 2, column 8 must not
                    // read "taxable value*", ignoring case and surrounding spaces. A sheet with
                    // fewer than three rows or nine columns throws here, and the catch block
                    // returns "Fail".
                    if (dsExcel.Tables[1].Rows[2][8].ToString().ToLower().Trim() == "Taxable value*".ToLower().Trim())
                    {
                        OnFailed(new XLFailedEventArgs("Please choose correct excel file for import !"));
                        OnComplete(new XLCompleteEventArgs());
                        return "Fail";
                    }
                }
                else
                {
                    OnFailed(new XLFailedEventArgs("Please choose correct excel file for import !"));
                    OnComplete(new XLCompleteEventArgs());
                    return "";
                }

                // With more than eight sheets the first one must be the GSTIN header. It is
                // removed so that only data sheets reach ImportXL; for .xlsx files it also becomes
                // dtExcel. With exactly eight .xlsx sheets dtExcel stays empty and the row check
                // below reports that no records were found.
                if (dsExcel.Tables.Count > 8)
                {
                    if (dsExcel.Tables[0].TableName == "GSTIN")
                    {
                        if (fileExt.Contains(".xlsx")) { dtExcel = dsExcel.Tables[0]; }
                        dsExcel.Tables.Remove("GSTIN");
                    }
                    else
                    {
                        OnFailed(new XLFailedEventArgs("Please choose correct excel file for import !"));
                        OnComplete(new XLCompleteEventArgs());
                        return "Fail";
                    }
                }
                DataSet ds = new DataSet();
                ds.Merge(dtExcel);
                // Rows 0 to 2 hold the GSTIN, financial year and period in column 1, so at least
                // three rows are needed before those cells are read.
                if (dtExcel.Rows.Count <= 2)
                {
                    OnFailed(new XLFailedEventArgs("Records not found !"));
                    OnComplete(new XLCompleteEventArgs());
                    return "Fail";
                }
                if (dtExcel.Rows.Count > 0)
                {
                    string ErrorMessage = "";
                    if (dtExcel.Rows[0][1].ToString() == "")
                    {
                        ErrorMessage = "Please enter GSTIN before import data " + System.Environment.NewLine;
                    }
                    if (dtExcel.Rows[1][1].ToString() == "")
                    {
                        ErrorMessage += "Please enter financial year before import data " + System.Environment.NewLine;
                    }
                    if (dtExcel.Rows[2][1].ToString() == "")
                    {
                        ErrorMessage += "Please enter Period before import data " + System.Environment.NewLine;
                    }

                    // The GSTIN in the sheet is compared with the client's stored GSTIN, ignoring
                    // case and surrounding spaces.
                    string TaxPayerGSTIN = new EvraNia.Pridedor().GetClientDetailDro("Name", _CodeNo, 0)["GSTIN"].ToString().Trim();
                    if (dtExcel.Rows[0][1].ToString() != "" && dtExcel.Rows[0][1].ToString().ToUpper().Trim() != TaxPayerGSTIN.ToUpper().Trim())
                    {
                        // Plain assignment replaces any blank-field messages gathered above, so a
                        // GSTIN mismatch is reported without them. The checks that follow still
                        // append.
                        ErrorMessage = "GSTIN entered in excel not match with software " + System.Environment.NewLine;
                    }
                    // Only the first four characters are compared with Year; for example "2023-24"
                    // passes for Year "2023". A value shorter than four characters throws, and the
                    // catch block returns "Fail".
                    if (dtExcel.Rows[1][1].ToString() != "" && dtExcel.Rows[1][1].ToString().Substring(0, 4) != Year.ToString())
                    {
                        ErrorMessage += "Please enter correct financial year before import data " + System.Environment.NewLine;
                    }
                    if (dtExcel.Rows[2][1].ToString() != "")
                    {
                        // The period label is converted by getmonthid and compared as an integer.
                        // For example, "April" gives 4 and "Apr-Jun" gives 21. An unknown label
                        // gives "", which parses to 0, so it passes only when Period is also 0 or
                        // not numeric.
                        string retval = getmonthid(dtExcel.Rows[2][1].ToString());
                        int sPeriod = 0; int iPeriod = 0;
                        int.TryParse(retval, out sPeriod);
                        int.TryParse(Period, out iPeriod);
                        if (sPeriod != iPeriod)
                        {
                            ErrorMessage += "Please enter correct Period before import data " + System.Environment.NewLine;
                        }
                    }
                    if (ErrorMessage != "")
                    {
                        OnFailed(new XLFailedEventArgs(ErrorMessage));
                        OnComplete(new XLCompleteEventArgs());
                        return "Fail";
                    }
                }


                // A second instance built on the data sheets does the row import. Any row in the
                // table it returns is treated as an error and stops the import.
                ClsXLimport temp = new ClsXLimport(dsExcel);


                if (temp.ImportXL(_CodeNo, _Year, _Period, _fileExt, _SupplyType, ExecSource).Rows.Count > 0)
                {
                    OnFailed(new XLFailedEventArgs("Error in Excel sheet data."));
                    OnComplete(new XLCompleteEventArgs());
                    return "Fail";
                }

                string stateCode = Convert.ToString(new GSTExtLib.GST.Client.ClientMaster(_CodeNo, Convert.ToInt32(_Year)).GetValue("state_code"));
                bool flag = true;
                // The comparisons run in sequence, and each one runs only if all the earlier ones
                // returned true. "out" compares sales and "in" compares purchases; both supply
                // types compare credit and debit notes. The string tests are case-sensitive, so
                // any other supply type skips both the sales and purchase steps.
                GSTExtLib.Tally.TallyImport ti = new GSTExtLib.Tally.TallyImport(_CodeNo, Convert.ToInt32(_Year), Convert.ToInt32(_Period), GSTExtLib.GST.ExecutionSource.Software);
                if (_SupplyType == "out")
                {
                    if (flag)
                    {
                        flag = ti.CompareTallyData(_SupplyType, "Sales", stateCode, "E");
                    }
                    else
                    {
                        return "Fail";
                    }
                }
                if (flag)
                {
                    flag = ti.CompareTallyData(_SupplyType, "CreditNote", stateCode, "E");
                }
                else
                {
                    return "Fail";
                }
                if (flag)
                {
                    flag = ti.CompareTallyData(_SupplyType, "DebitNote", stateCode, "E");
                }
                else
                {
                    return "Fail";
                }
                if (_SupplyType == "in")
                {
                    if (flag)
                    {
                        flag = ti.CompareTallyData("in", "Purchase", stateCode, "E");
                    }
                    else
                    {
                        return "Fail";
                    }
                }
                if (flag)
                {
                    flag = ti.CompareTallyData(_SupplyType, "DebitNote", stateCode, "E");
                }
                else
                {
                    return "Fail";
                }

                // A failed comparison returns here without raising OnFailed or OnComplete.
                if (!flag)
                {
                    return "Fail";
                }

                string Type = "";
                string action = "";

                #region Advance Collected
                action = "MisMatchAdvance";
                Type = "Advance payment invoice pending";
                // Advance mismatch checks run in order: pending, its amendment, then issued. A
                // mismatch in any of them stops the import before finalising.
                CreateMismatchXL(_CodeNo, _Year, _Period, _SupplyType, action, "0", Type, "E", ExecSource, out flag);
                if (flag)
                {
                    action = "MisMatchAdvanceAmd";
                    Type = "Amendment Advance payment invoice pending";
                    CreateMismatchXL(_CodeNo, _Year, _Period, _SupplyType, action, "0", Type, "E", ExecSource, out flag);
                }
                else
                {
                    return "Fail";
                }
                #endregion
                #region Advance paid
                if (flag)
                {
                    action = "MisMatchAdvanceInv";
                    Type = "Advance payment invoice Issued";
                    CreateMismatchXL(_CodeNo, _Year, _Period, _SupplyType, action, "0", Type, "E", ExecSource, out flag);
                }
                else
                {
                    return "Fail";
                }
                #endregion

                if (!flag)
                {
                    return "Fail";
                }

                // Finalisation is reached only when every comparison and every advance mismatch
                // check has reported no problems.
                ti.FinaliseImport("E");
            }
            catch (Exception e)
            {
                OnFailed(new XLFailedEventArgs("error while transfering Excel Data"));
                OnFailed(new XLFailedEventArgs(e.Message));
                OnComplete(new XLCompleteEventArgs());
                return "Fail";
            }
            return "success";

        }

        /// <summary>
        /// Converts a period label to its period id by exact, case-sensitive match. Month names
        /// give 1 to 12, and several spellings of each quarter give 21 to 24. Any other text, such
        /// as "april" or "Apr", gives an empty string.
        /// </summary>
        private string getmonthid(string xlprd)
        {
            string montid = "";
            switch (xlprd)
            {
                case "January":
                    montid = "1";
                    break;
                case "February":
                    montid = "2";
                    break;
                case "March":
                    montid = "3";
                    break;
                case "April":
                    montid = "4";
                    break;
                case "May":
                    montid = "5";
                    break;
                case "June":
                    montid = "6";
                    break;
                case "July":
                    montid = "7";
                    break;
                case "August":
                    montid = "8";
                    break;
                case "September":
                    montid = "9";
                    break;
                case "October":
                    montid = "10";
                    break;
                case "November":
                    montid = "11";
                    break;
                case "December":
                    montid = "12";
                    break;
                case "April-June":
                    montid = "21";
                    break;
                case "Apr-Jun":
                    montid = "21";
                    break;
                case "July-September":
                    montid = "22";
                    break;
                case "July-Sep":
                    montid = "22";
                    break;
                case "Jul-Sep":
                    montid = "22";
                    break;
                case "October-December":
                    montid = "23";
                    break;
                case "Oct-Dec":
                    montid = "23";
                    break;
                case "January-March":
                    montid = "24";
                    break;
                case "Jan-Mar":
                    montid = "24";
                    break;
            }
            return montid;
        }
        /// <summary>
        /// Normalises a credit-note reason to its numbered form. Input is lowercased and trimmed,
        /// so " Sales Return " and "01-sales return" both give "01-Sales Return". Unknown reasons
        /// give an empty string, and a null argument throws.
        /// </summary>
        private string getrsn_creditnote(string reasonnote)
        {
            string strreason = "";
            switch (reasonnote.ToLower().Trim())
            {
                case "01-sales return":
                case "sales return":
                    strreason = "01-Sales Return";
                    break;
                case "02-post sale discount":
                case "post sale discount":
                    strreason = "02-Post Sale Discount";
                    break;
                case "03-deficiency in services":
                case "deficiency in services":
                    strreason = "03-Deficiency in services";
                    break;
                case "04-correction in invoice":
                case "correction in invoice":
                    strreason = "04-Correction in Invoice";
                    break;
                case "05-change in pos":
                case "change in pos":
                    strreason = "05-Change in POS";
                    break;
                case "06-finalization of provisional assessment":
                case "finalization of provisional assessment":
                    strreason = "06-Finalization of Provisional assessment";
                    break;
                case "07-others":
                case "others":
                    strreason = "07-Others";
                    break;
            }
            return strreason;
        }

        /// <summary>
        /// These overloads fill in defaults for the full ImportXL: extension ".xlsx", supply type
        /// "out" and the Software execution source.
        /// </summary>
        public DataTable ImportXL(String codeNo, String year, String Period)
        {
            return ImportXL(codeNo, year, Period, ".xlsx");
        }
        public DataTable ImportXL(String codeNo, String year, String Period, string fileExt)
        {
            return ImportXL(codeNo, year, Period, fileExt, "out");
        }
        public DataTable ImportXL(String codeNo, String year, String Period, string fileExt, string SupplyType)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software);
        }
        /// <summary>
        /// These overloads pass false in the position just before isimpHSN, and the next overload
        /// also forwards an amendment year.
        /// </summary>
        public DataTable ImportXL(String codeNo, String year, String Period, string fileExt, string SupplyType, bool isimpHSN, bool isimpB2cs, bool isAmmend)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software, false, isimpHSN, isimpB2cs, isAmmend);
        }
        public DataTable ImportXL(String codeNo, String year, String Period, string fileExt, string SupplyType, bool isimpHSN, bool isimpB2cs, bool isAmmend, string AmdYear)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software, false, isimpHSN, isimpB2cs, isAmmend, AmdYear);
        }

    }
}
