/*
 * Imports a spreadsheet that is already loaded into the first table of resultSet. It finds the
 * heading row, maps the headings to internal column names, trims leading rows and empty lines,
 * then spreads the rows into voucher, ledger, inventory and advance tables, which are bulk-copied
 * into tempdb tables. The stored-procedure helpers all follow one pattern: parameters go into the
 * shared dicParam field, are flattened into a '~'-joined name list plus a matching value array,
 * and run through a dataConnSQL opened for the given year. ImportXL_fromMargTemp sets the _CodeNo,
 * _Year, _Period and _SupplyType fields that deleteHSNDocData reads, so the import has to run
 * first on the same instance. For outward supplies, the loaded data is then checked for duplicate
 * invoice and note numbers and for GSTIN mismatches, each reported through inserterror, and
 * tblError is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Excel;
using EvraNia;
using GSTExtLib;
using System.Web.Script.Serialization;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        /// <summary>
        /// Runs usp_gst_docissudurtxprd as a non-query with the action, code number, natureofdocId
        /// and period. year only picks the database connection; SupplyType, src and consString are
        /// accepted but not passed on, and nothing is returned to the caller.
        /// </summary>
        public void set_docissue_details_auto(string year, string codeNo, string Period, string SupplyType, ExecutionSource src, string consString, string action, string natureofdocId)
        {            
            string procedureName = "usp_gst_docissudurtxprd";            
            // dicParam is an instance field replaced on every call, so the order of the Add calls
            // below is the order in which names and values reach the procedure.
            dicParam = new Dictionary<string, string>();            
            dicParam.Add("@action", action);            
            dicParam.Add("@codeno", codeNo.ToString());            
            dicParam.Add("@natureofdocId", natureofdocId);            
            dicParam.Add("@period", Period.ToString());

            // strParm and lpi are fields that earlier calls leave set, so they are reset here. The
            // loop builds, for example, "@action~@codeno~@natureofdocId~@period" and fills objParm
            // in the same pass, so the n-th name always pairs with the n-th value.
            strParm = "";
            Object[] objParm = new object[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> item in dicParam)
            {
                if (strParm == "")
                {
                    strParm = item.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + item.Key.ToString();
                }

                objParm[lpi] = item.Value;
                lpi++;
            }

            // Convert.ToInt32 throws FormatException for a non-numeric year before anything is
            // executed.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(year));
            dcngst.ExecNonQry(procedureName, strParm, objParm);
        }

        public DataSet findduplicateinvoice(string year, string codeNo, string Period, string SupplyType, ExecutionSource src, string consString)
        {
            return findduplicateinvoice(year, codeNo, Period, SupplyType, src, consString, false);            
        }

        /// <summary>
        /// Returns the procedure's DataSet unchanged. ImportXL_fromMargTemp reads table 0 as
        /// duplicate invoices, table 1 as duplicate notes and table 2 as GSTIN mismatches.
        /// </summary>
        public DataSet findduplicateinvoice(string year, string codeNo, string Period, string SupplyType, ExecutionSource src, string consString, bool isGovTemp)
        {
            string procedureName = "usp_gst_XL_CheckDuplicate_Invoice";
            // Any SupplyType other than "in", including "out" and unexpected values, uses the
            // outward procedure.
            if (SupplyType == "in")
            {
                procedureName = "usp_gst_XL_CheckDuplicate_Invoice_Inward";
            }
            dicParam = new Dictionary<string, string>();

            dicParam.Add("@action_type", "FindDuplicate");
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@year", year.ToString());
            dicParam.Add("@period", Period.ToString());
            // The branch comes from the _BranchId field, not from an argument.
            dicParam.Add("@BranchId", _BranchId.ToString());
            // @isGovTemp is added only for outward supplies and only when true. Otherwise the
            // parameter is left out completely, and objParm is one element shorter.
            if (SupplyType == "out")
            {
                if (isGovTemp)
                {
                    dicParam.Add("@isGovTemp", isGovTemp.ToString());
                }
            }

            // Same flattening as above. With "out" and isGovTemp true, the list ends
            // "~@BranchId~@isGovTemp" and objParm holds six values.
            strParm = "";
            Object[] objParm = new object[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> item in dicParam)
            {
                if (strParm == "")
                {
                    strParm = item.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + item.Key.ToString();
                }

                objParm[lpi] = item.Value;
                lpi++;
            }
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(year));
            return dcngst.FillDataset(procedureName, strParm, objParm);
        }
        
        /// <summary>
        /// Short form that always asks for the document and HSN data to be included by passing
        /// _isDelDocHsn as true.
        /// </summary>
        void createcon_andcreatetemptable(string year, string codeNo, string Period, string SupplyType, bool isDocissueExists, bool isgovTemp, ExecutionSource src, string consString)
        {
            createcon_andcreatetemptable(year, codeNo, Period, SupplyType, isDocissueExists, isgovTemp, src, consString, true);
        }
        /// <summary>
        /// Runs action "6" of Usp_Gst_XL_Import with client, year, period, supply type, branch and
        /// three flags. Every value is sent as a string, and the booleans become "True" or "False"
        /// through ToString.
        /// </summary>
        void createcon_andcreatetemptable(string year, string codeNo, string Period, string SupplyType, bool isDocissueExists, bool isgovTemp, ExecutionSource src, string consString, bool _isDelDocHsn)
        {
            // When the isdeleteolddata field is false, the method returns before building any
            // parameter, so no database call is made.
            if (!isdeleteolddata)
            {
                return;
            }
            string procedureName = "Usp_Gst_XL_Import";
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_id", "6");
            dicParam.Add("@client_Id", codeNo.ToString());
            dicParam.Add("@finyear", year.ToString());
            dicParam.Add("@period", Period.ToString());
            dicParam.Add("@supplytype", SupplyType.ToString());
            dicParam.Add("@isDocissueExists", isDocissueExists.ToString());
            dicParam.Add("@isgovTemp", isgovTemp.ToString());
            dicParam.Add("@BranchId", _BranchId.ToString());
            dicParam.Add("@isDelDocHsn", _isDelDocHsn.ToString());

            strParm = "";
            Object[] objParm = new object[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> item in dicParam)
            {
                if (strParm == "")
                {
                    strParm = item.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + item.Key.ToString();
                }

                objParm[lpi] = item.Value;
                lpi++;
            }
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(year));
            dcngst.ExecNonQry(procedureName, strParm, objParm);
        }

        //for delete only hsn doc
        public void deleteHSNDocData(ExecutionSource src)
        {
            // Runs action "13" of Usp_Gst_XL_Import using the _CodeNo, _Year, _Period, _SupplyType
            // and _BranchId fields instead of arguments. Those fields are assigned in
            // ImportXL_fromMargTemp; if they were never assigned, the ToString calls fail on null.
            string procedureName = "Usp_Gst_XL_Import";
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_id", "13");
            dicParam.Add("@client_Id", _CodeNo.ToString());
            dicParam.Add("@finyear", _Year.ToString());
            dicParam.Add("@period", _Period.ToString());
            dicParam.Add("@supplytype", _SupplyType.ToString());
            dicParam.Add("@BranchId", _BranchId.ToString());  
            strParm = "";
            Object[] objParm = new object[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> item in dicParam)
            {
                if (strParm == "")
                {
                    strParm = item.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + item.Key.ToString();
                }

                objParm[lpi] = item.Value;
                lpi++;
            }
            // The connection is chosen by the _Year field, so it matches the year of the last
            // import on this instance.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(_Year));
            dcngst.ExecNonQry(procedureName, strParm, objParm);            
        }


        /// <summary>
        /// Builds a span label from a start year; for example, "2017" gives "2017-2018". A
        /// non-numeric Year throws FormatException.
        /// </summary>
        string getmontFY(string Year)
        {
            return Year + "-" + (Convert.ToInt32(Year) + 1).ToString();
        }
        /// <summary>
        /// Reads heading row cnt1 and builds two comma lists. tbl1b2bList has one entry per column:
        /// recognised headings become internal names and the rest become "blankrt_" plus the column
        /// index. tbl1b2bList_Mn holds only the recognised names, and is_tbl1b2bList turns true
        /// once any heading is recognised. For example, headings "S.No", "" and "GSTIN" give
        /// "SNO,blankrt_1,GSTIN", "SNO,GSTIN" and true. The ref strings are appended to, so they
        /// must come in empty.
        /// </summary>
        void getMargXLColName(DataTable tbl1b2b, int cnt1, ref string tbl1b2bList, ref string tbl1b2bList_Mn, ref bool is_tbl1b2bList)
        {
            string colname = "";
            for (int ii = 0; ii < tbl1b2b.Columns.Count; ii++)
            {
                // Only columns 0 to 26 are examined, so at most 27 names are produced; a wider
                // table gets no names for the later columns.
                if (ii > 26)
                {
                    break;
                }
                // Each cell is compared trimmed and lower-cased against each heading. The checks
                // are separate ifs rather than else-ifs, so when several match, the last one in
                // this sequence wins.
                colname = "";
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "S.No".ToLower())
                {
                    colname = "SNO";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "S.No.".ToLower())
                {
                    colname = "SNO";
                }

                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Desc".ToLower())
                {
                    colname = "RecName";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Name of Party".ToLower())
                {
                    colname = "RecName";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "GSTIN".ToLower())
                {
                    colname = "GSTIN";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Invoice No.".ToLower())
                {
                    colname = "InvNo";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Invoice Date".ToLower())
                {
                    colname = "InvDate";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Invoice Number".ToLower())
                {
                    colname = "InvNo";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Invoice Value".ToLower())
                {
                    colname = "InvValue";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Bill Amount".ToLower())
                {
                    colname = "InvValue";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Taxable Amount".ToLower())
                {
                    colname = "InvTaxValue";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Invoice Type".ToLower())
                {
                    colname = "invoiceType";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Type".ToLower())
                {
                    colname = "StateName";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Local/Central".ToLower())
                {
                    colname = "StateName";
                }
                // Matches a heading cell that contains a line break between "Local/" and
                // "Central".
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Local/\nCentral".ToLower())
                {
                    colname = "StateName";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "HSN Code".ToLower())
                {
                    colname = "HSN";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Quantity".ToLower())
                {
                    colname = "Qty";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Amount".ToLower())
                {
                    colname = "Amount";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Cess".ToLower())
                {
                    colname = "Cess_Amt";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Total GST".ToLower())
                {
                    colname = "total_gst";
                }
                // Tax headings span two rows: the group name sits in row cnt1 and "%age" or
                // "Amount" sits beneath it in row cnt1 + 1. For example, "SGST" followed by a
                // blank cell, with "%age" and "Amount" below them, names the two columns SGST_Rate
                // and SGST_Amt. These checks read row cnt1 + 1 for every column, so that row must
                // exist.
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "SGST".ToLower() && tbl1b2b.Rows[cnt1 + 1][ii].ToString().Trim().ToLower() == "%age".ToLower())
                {
                    colname = "SGST_Rate";
                }
                // ii > 0 guards the look-back to the previous column. This check comes after the
                // plain "Amount" check, so an "Amount" sub-heading under a tax group ends up as
                // SGST_Amt rather than Amount.
                if (ii > 0 && tbl1b2b.Rows[cnt1][ii - 1].ToString().Trim().ToLower() == "SGST".ToLower() && tbl1b2b.Rows[cnt1 + 1][ii].ToString().Trim().ToLower() == "Amount".ToLower())
                {
                    colname = "SGST_Amt";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "CGST".ToLower() && tbl1b2b.Rows[cnt1 + 1][ii].ToString().Trim().ToLower() == "%age".ToLower())
                {
                    colname = "CGST_Rate";
                }
                if (ii > 0 && tbl1b2b.Rows[cnt1][ii - 1].ToString().Trim().ToLower() == "CGST".ToLower() && tbl1b2b.Rows[cnt1 + 1][ii].ToString().Trim().ToLower() == "Amount".ToLower())
                {
                    colname = "CGST_Amt";
                }
                if (tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "IGST".ToLower() && tbl1b2b.Rows[cnt1 + 1][ii].ToString().Trim().ToLower() == "%age".ToLower())
                {
                    colname = "IGST_Rate";
                }
                if (ii > 0 && tbl1b2b.Rows[cnt1][ii - 1].ToString().Trim().ToLower() == "IGST".ToLower() && tbl1b2b.Rows[cnt1 + 1][ii].ToString().Trim().ToLower() == "Amount".ToLower())
                {
                    colname = "IGST_Amt";
                }
                // An unrecognised column still gets a unique placeholder so tbl1b2bList keeps
                // exactly one name per examined column; placeholders never enter tbl1b2bList_Mn.
                if (colname == "")
                {
                    colname = "blankrt_" + ii.ToString();
                }
                else
                {
                    is_tbl1b2bList = true;
                    if (tbl1b2bList_Mn == "")
                    {
                        tbl1b2bList_Mn = colname;
                    }
                    else
                    {
                        tbl1b2bList_Mn = tbl1b2bList_Mn + "," + colname;
                    }
                }
                // Every examined column is appended here, recognised or not, which keeps the names
                // aligned with column positions.
                if (tbl1b2bList == "")
                {
                    tbl1b2bList = colname;
                }
                else
                {
                    tbl1b2bList = tbl1b2bList + "," + colname;
                }
            }
        }
        /// <summary>
        /// The overload chain fills defaults step by step: ".xlsx", then "out", then
        /// ExecutionSource.Software, then no amendment with AmdYear set to the import year.
        /// </summary>
        public DataTable ImportXL_fromMargTemp(string codeNo, string year, string Period)
        {
            return ImportXL_fromMargTemp(codeNo, year, Period, ".xlsx");
        }
        public DataTable ImportXL_fromMargTemp(string codeNo, string year, string Period, string fileExt)
        {
            return ImportXL_fromMargTemp(codeNo, year, Period, fileExt, "out");
        }
        public DataTable ImportXL_fromMargTemp(string codeNo, string year, string Period, string fileExt, string SupplyType)
        {
            return ImportXL_fromMargTemp(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software);
        }

        //for Amendment
        public DataTable ImportXL_fromMargTemp(string codeNo, string year, string Period, string fileExt, string SupplyType, bool isAmmend, string AmdYear, string AmdPeriod)
        {
            // Amendment entry point: uses ExecutionSource.Software and passes the amendment year
            // and period through unchanged.
            return ImportXL_fromMargTemp(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software, isAmmend, AmdYear, AmdPeriod);
        }
        public DataTable ImportXL_fromMargTemp(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src)
        {
            // Non-amendment imports use the import year as AmdYear and an empty AmdPeriod. AmdYear
            // is what getendstartdate receives further down, so it must be numeric.
            return ImportXL_fromMargTemp(codeNo, year, Period, fileExt, SupplyType, src, false, year, "");
        }
        public DataTable ImportXL_fromMargTemp(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool isAmmend, string AmdYear)
        {
            // AmdPeriod defaults to an empty string when only the amendment year is given.
            return ImportXL_fromMargTemp(codeNo, year, Period, fileExt, SupplyType, src, isAmmend, AmdYear, "");            
        }
        /// <summary>
        /// Full import: detects the heading row, names the columns, trims and filters the rows,
        /// fills and bulk-copies the working tables, runs the follow-up procedures, and for outward
        /// supplies reports duplicates. The imported data itself goes to tempdb tables; only errors
        /// come back.
        /// </summary>
        public DataTable ImportXL_fromMargTemp(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool isAmmend, string AmdYear, string AmdPeriod)
        {
            // These fields are set before any other work because helpers such as deleteHSNDocData
            // read them instead of taking arguments.
            _Period = Period;
            _CodeNo = codeNo;
            _SupplyType = SupplyType;
            _Year = year;

            _AmdYear = AmdYear;
            _isAmmend = isAmmend;
            _AmdPeriod = AmdPeriod;
            // The result of isNotAutoHSN for this source is kept in a field for use by later
            // steps.
            _isNotAutoHSN = isNotAutoHSN(src);
            // Connection string for the year's database, used for the bulk copies and the
            // follow-up procedures below.
            string consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, Convert.ToInt32(year));
            DataTable tbl1b2b = new DataTable();
            string tbl1b2bList = "";
            string tbl1b2bList_Mn = "";
            bool is_tbl1b2bList = false;
            // This is how many rows are searched for the "S.No" heading: 5 for .xls and 6 for
            // .xlsx. The search starts at row 1, so row 0 is never taken as the heading. If no
            // match is found, cnt1 stays 0. Rows past the end of the table and a missing second
            // column are not searched.
            int maxCnt = 5;
            if (fileExt == ".xlsx")
            {
                maxCnt = 6;
            }
            // Works on a copy, so resultSet.Tables[0] stays untouched; the MONSUMM fallback
            // further down copies it again from there.
            tbl1b2b = resultSet.Tables[0].Copy();
            int cnt1 = 0;
            // cnt2 and cnt3 act as 0/1 flags for the presence of "Invoice Type" and "Quantity"
            // headings.
            int cnt2 = 0;
            int cnt3 = 0;
            for (int i = 1; i <= maxCnt; i++)
            {
                if (tbl1b2b.Rows.Count > i)
                {
                    if (tbl1b2b.Rows[i][0].ToString().Trim().ToLower() == "S.No".ToLower() || (tbl1b2b.Columns.Count > 1 && tbl1b2b.Rows[i][1].ToString().Trim().ToLower() == "S.No".ToLower()) || tbl1b2b.Rows[i][0].ToString().Trim().ToLower() == "S.No.".ToLower() || (tbl1b2b.Columns.Count > 1 && tbl1b2b.Rows[i][1].ToString().Trim().ToLower() == "S.No.".ToLower()))
                    {
                        cnt1 = i;
                        break;
                    }
                }
            }
            // Only for a GST_DETAIL table, cnt2 and cnt3 record whether the heading row holds
            // "Invoice Type" or "Quantity" in its first 27 columns. The ii < Columns.Count guard
            // stops narrower tables from being indexed out of range.
            if (resultSet.Tables[0].TableName == "GST_DETAIL")
            {
                for (int ii = 0; ii <= 26; ii++)
                {
                    if (ii < tbl1b2b.Columns.Count && tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Invoice Type".ToLower())
                    {
                        cnt2 = 1;
                        break;
                    }
                }
                for (int ii = 0; ii <= 26; ii++)
                {
                    if (ii < tbl1b2b.Columns.Count && tbl1b2b.Rows[cnt1][ii].ToString().Trim().ToLower() == "Quantity".ToLower())
                    {
                        cnt3 = 1;
                        break;
                    }
                }
            }
            // Names are taken from row cnt1. When no "S.No" row was found, cnt1 is 0, so row 0 is
            // read as the heading row.
            getMargXLColName(tbl1b2b, cnt1, ref tbl1b2bList, ref tbl1b2bList_Mn, ref is_tbl1b2bList);
            // For MONSUMM, recognised headings give the per-column list. Otherwise a fixed layout
            // is used, in which .xlsx has one extra leading "blnk" column compared with .xls. Any
            // other extension leaves the columns unrenamed.
            if (resultSet.Tables[0].TableName == "MONSUMM")
            {
                if (is_tbl1b2bList)
                {
                    funSetTblHeading(tbl1b2bList, ref tbl1b2b);
                }
                else
                {
                    if (fileExt == ".xlsx")
                    {
                        funSetTblHeading("blnk,SNO,RecName,blnkcol,GSTIN,InvDate,InvNo,InvValue,StateName,HSN,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt", ref tbl1b2b);
                    }
                    if (fileExt == ".xls")
                    {
                        funSetTblHeading("SNO,RecName,blnkcol,GSTIN,InvDate,InvNo,InvValue,StateName,HSN,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt", ref tbl1b2b);
                    }
                }
            }
            else if (resultSet.Tables[0].TableName == "GST_DETAIL" || resultSet.Tables[0].TableName == "GSTR")
            {
                // For these two table names, maxCnt is reset to 6 whatever the extension, so the
                // trimming below checks up to six rows.
                maxCnt = 6;
                if (is_tbl1b2bList)
                {
                    funSetTblHeading(tbl1b2bList, ref tbl1b2b);
                }
                else
                {
                    // With no heading recognised, inward sheets choose among four fixed layouts
                    // according to cnt2 and cnt3, which add invoiceType and Qty. Outward sheets
                    // always include invoiceType, and only Qty depends on cnt3. Tables with other
                    // names are not renamed here at all.
                    if (SupplyType == "in")
                    {
                        if (cnt2 == 1)
                        {
                            if (cnt3 == 1)
                            {
                                funSetTblHeading("blnk,SNO,RecName,GSTIN,InvDate,InvNo,InvValue,StateName,invoiceType,HSN,Qty,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt,total_gst,blnkcol", ref tbl1b2b);
                            }
                            else
                            {
                                funSetTblHeading("blnk,SNO,RecName,GSTIN,InvDate,InvNo,InvValue,StateName,invoiceType,HSN,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt,total_gst,blnkcol", ref tbl1b2b);
                            }
                        }
                        else
                        {
                            if (cnt3 == 1)
                            {
                                funSetTblHeading("blnk,SNO,RecName,GSTIN,InvDate,InvNo,InvValue,StateName,HSN,Qty,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt,total_gst,blnkcol", ref tbl1b2b);
                            }
                            else
                            {
                                funSetTblHeading("blnk,SNO,RecName,GSTIN,InvDate,InvNo,InvValue,StateName,HSN,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt,total_gst,blnkcol", ref tbl1b2b);
                            }
                        }
                    }
                    else
                    {
                        if (cnt3 == 1)
                        {
                            funSetTblHeading("blnk,SNO,RecName,GSTIN,InvDate,InvNo,InvValue,StateName,invoiceType,HSN,Qty,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt,total_gst,blnkcol", ref tbl1b2b);
                        }
                        else
                        {
                            funSetTblHeading("blnk,SNO,RecName,GSTIN,InvDate,InvNo,InvValue,StateName,invoiceType,HSN,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt,total_gst,blnkcol", ref tbl1b2b);
                        }
                    }
                }
            }
            
            // For GSTR, leading rows are removed one at a time until the SNO cell of the first row
            // is "1", up to maxCnt rows. For example, if data starts at row 4, rows 0 to 3 go. If
            // no "1" appears, maxCnt rows are removed, or all rows when there are fewer.
            if (resultSet.Tables[0].TableName == "GSTR")
            {
                for (int i = 1; i <= maxCnt; i++)
                {
                    if (tbl1b2b.Rows.Count > 0)
                    {
                        if (tbl1b2b.Rows[0]["SNO"].ToString().Trim().ToLower() == "1".ToLower())
                        {
                            break;
                        }
                        tbl1b2b.Rows.RemoveAt(0);
                    }
                }
            }
            else
            {
                // For other names, leading rows are removed until the column named by
                // _margchkColName holds one of the section labels below. The label row is kept as
                // the first row, and at most maxCnt rows are removed (5 for a MONSUMM .xls,
                // otherwise 6).
                for (int i = 1; i <= maxCnt; i++)
                {
                    if (tbl1b2b.Rows.Count > 0)
                    {   
                        // The cell is trimmed and compared case-insensitively against each label;
                        // any single match stops the trimming.
                        if (tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "b2b".ToLower() || 
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "B2B / Other Taxable Invoices".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "B2C (Large) Invoice".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "B2C (Small) Invoice".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Nil rated".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Nil rated Invoices".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Export Invoices".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Tax Liability on Advance".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Set off of Tax on Advance".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Set/off Tax on Advance of prior period".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Gross Total".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Less: Credit/Debit Note & Refund Voucher".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Less: Credit/Debit Note & Refund Vouche".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Less: Credit/Debit Notes".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Net Total".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "ISD Credit".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "ITC Reversal".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Tax Paid on Reverse Charges".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Tax Paid under Reverse Charge on Advance".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "ITC Received".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Import of Goods Invoices".ToLower() ||
                            tbl1b2b.Rows[0][_margchkColName].ToString().Trim().ToLower() == "Import of Services Invoices".ToLower())
                        {
                            break;
                        }
                        tbl1b2b.Rows.RemoveAt(0);
                    }
                }
            }


            
            // For MONSUMM with recognised headings, rows empty in every recognised column are
            // dropped. .xlsx passes the name list to funSetRowFilter_Index_Mandatory1; other
            // extensions pass an expression to funSetRowFilter_Index_Mandatory2. For example,
            // "SNO,GSTIN" becomes "SNO <>'' or GSTIN <> ''". An empty name list skips filtering.
            if (resultSet.Tables[0].TableName == "MONSUMM")
            {
                if (is_tbl1b2bList)
                {
                    if (fileExt == ".xlsx")
                    {
                        if (tbl1b2bList_Mn.Length > 0)
                        {
                            funSetRowFilter_Index_Mandatory1(ref tbl1b2b, tbl1b2bList_Mn);
                        }
                    }
                    else
                    {
                        if (tbl1b2bList_Mn.Length > 0)
                        {
                            funSetRowFilter_Index_Mandatory2(ref tbl1b2b, (tbl1b2bList_Mn.Replace(",", " <>'' or ") + " <> ''"));
                        }
                    }
                }
                else
                {
                    // In the fixed layout, a value in blnkcol in any row is taken as a sign that
                    // the sheet lacks that column. The table is then copied again from resultSet
                    // and renamed with blnkcol left out. This fresh copy again contains the
                    // leading rows that the trimming loop removed, and this branch applies no row
                    // filter.
                    DataView xRows = tbl1b2b.DefaultView;
                    // The filter keeps rows whose blnkcol is neither null nor empty; only the
                    // resulting count is used.
                    xRows.RowFilter = "len(isnull(blnkcol,''))>0";

                    if (xRows.Count > 0)
                    {
                        tbl1b2b = new DataTable();
                        tbl1b2b = resultSet.Tables[0].Copy();
                        if (fileExt == ".xlsx")
                        {
                            funSetTblHeading("blnk,SNO,RecName,GSTIN,InvDate,InvNo,InvValue,StateName,HSN,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt", ref tbl1b2b);
                        }
                        if (fileExt == ".xls")
                        {
                            funSetTblHeading("SNO,RecName,GSTIN,InvDate,InvNo,InvValue,StateName,HSN,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt", ref tbl1b2b);
                        }
                    }
                }
            }
            else if (is_tbl1b2bList)
            {
                if (fileExt == ".xlsx")
                {
                    if (tbl1b2bList_Mn.Length > 0)
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl1b2b, tbl1b2bList_Mn);
                    }
                }
                else
                {
                    if (tbl1b2bList_Mn.Length > 0)
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl1b2b, (tbl1b2bList_Mn.Replace(",", " <>'' or ") + " <> ''"));
                    }
                }
            }
            else
            {
                // With no recognised heading, rows are kept when any of the fixed-layout data
                // columns is non-empty.
                if (fileExt == ".xlsx")
                {
                    funSetRowFilter_Index_Mandatory1(ref tbl1b2b, "SNO,RecName,GSTIN,InvDate,InvNo,InvValue,StateName,HSN,Amount,InvTaxValue,SGST_Rate,SGST_Amt,CGST_Rate,CGST_Amt,IGST_Rate,IGST_Amt,Cess_Amt");
                }
                else
                {
                    funSetRowFilter_Index_Mandatory2(ref tbl1b2b, "SNO <>'' or RecName <>'' or  GSTIN <>'' or InvDate <>'' or InvNo <>'' or InvValue <>'' or StateName <>'' or HSN <>'' or Amount <>'' or InvTaxValue <>'' or SGST_Rate <>'' or SGST_Amt <>'' or CGST_Rate <>'' or CGST_Amt <>'' or IGST_Rate <>'' or IGST_Amt <>'' or Cess_Amt <>''");
                }
            }


            // The three tables are created empty with fixed names and given their shape by
            // createVoucherLedgerInventoryTable through ref.
            DataTable tbl_gst_tally_vouchers = new DataTable("tbl_gst_tally_vouchers");
            DataTable tbl_gst_tally_ledgers = new DataTable("tbl_gst_tally_ledgers");
            DataTable tbl_gst_tally_inventory = new DataTable("tbl_gst_tally_inventory");            
            createVoucherLedgerInventoryTable(ref tbl_gst_tally_vouchers, ref tbl_gst_tally_ledgers, ref tbl_gst_tally_inventory, year, codeNo, Period, SupplyType, true, true, src, consString, true);
            // The client's GSTIN for codeNo is read here and passed to the fill routine as
            // stateCodeGST.
            string stateCodeGST = new Coffice().GetClientDetailDro("Name", codeNo, 0)["GSTIN"].ToString();
            // adv table
            DataTable tbl_gst_tally_AdvPay_ledgers = new DataTable();            
            DataTable tbl_gst_tally_AdvPay_ledgers_invoice = new DataTable();

            // The two advance tables get their columns here and are filled by the same routine as
            // the voucher tables.
            funSetTblHeadinginblanktable("RecName,GSTIN,StateName,Pos,DocNo,DocDate,HSN,HSNServ_Name,Qty,Unit,AdvAmt,InvTaxValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt", ref tbl_gst_tally_AdvPay_ledgers);
            funSetTblHeadinginblanktable("RecName,GSTIN,StateName,Pos,InvNo,InvDate,DocNo,DocDate,HSN,HSNServ_Name,AdvAmt,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt", ref tbl_gst_tally_AdvPay_ledgers_invoice);
                               

            //Find Start & End Date
            getendstartdate(Convert.ToInt32(Period), Convert.ToInt32(AmdYear));

            // getendstartdate, called just above, receives the period and AmdYear. maxCnt is
            // raised to 7 for .xls before being passed to the fill routine; for .xlsx it keeps the
            // value set earlier.
            if (fileExt == ".xls")
            {
                maxCnt = 7;
            }
            // "out" fills as Sales and "in" as Purchase. Any other SupplyType fills nothing, but
            // the empty tables are still bulk-copied below.
            if (SupplyType == "out")
            {
                fillinvoucher_ledger_inventory_marg(tbl1b2b, tbl_gst_tally_vouchers, tbl_gst_tally_ledgers, tbl_gst_tally_inventory, tbl_gst_tally_AdvPay_ledgers, tbl_gst_tally_AdvPay_ledgers_invoice, "Sales", "b2b", codeNo, year, Period, SupplyType, stateCodeGST, maxCnt);
            }
            if (SupplyType == "in")
            {
                fillinvoucher_ledger_inventory_marg(tbl1b2b, tbl_gst_tally_vouchers, tbl_gst_tally_ledgers, tbl_gst_tally_inventory, tbl_gst_tally_AdvPay_ledgers, tbl_gst_tally_AdvPay_ledgers_invoice, "Purchase", "b2b", codeNo, year, Period, SupplyType, stateCodeGST, maxCnt);
            }
                        
            // The voucher, ledger and inventory rows are copied into tempdb tables before
            // updatecreditnotevalue and setcompostioncat run, and those run only after the copies
            // finish.
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_vouchers, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_ledgers, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_inventory, "tempdb.dbo.tbl_gst_tally_inventory");

            updatecreditnotevalue(codeNo, year, Period, SupplyType, consString);
            if (SupplyType == "in")
            {
                setcompostioncat(codeNo, year, Period, SupplyType, consString);
            }
                    
            // The advance tables are copied after the credit-note and composition steps.
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_AdvPay_ledgers, "[tempdb].[dbo].tbl_gst_XL_AdvPay");
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_AdvPay_ledgers_invoice, "tempdb.dbo.tbl_gst_XL_AdvPayInvoice");

            // Only outward imports are checked for duplicates, and always with isGovTemp false.
            if (SupplyType == "out")
            {
                DataSet dtsDuplicate = new DataSet();
                dtsDuplicate = findduplicateinvoice(year, codeNo, Period, SupplyType, src, consString);
                // The index of the result table decides the message: 0 gives invoice duplicates, 1
                // gives note duplicates, and 2 gives GSTIN mismatches for notes.
                for (int i = 0; i < dtsDuplicate.Tables.Count; i++)
                {
                    for (int j = 0; j < dtsDuplicate.Tables[i].Rows.Count; j++)
                    {
                        string msg = "";
                        if (i == 0)
                        {
                            // When the earlier entry came from an Excel source, " in excel sheet"
                            // is added to the message.
                            if (dtsDuplicate.Tables[i].Rows[j]["source"].ToString().ToLower().Trim() == "excel")
                            {
                                msg = "Invoice no. (" + dtsDuplicate.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dtsDuplicate.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + dtsDuplicate.Tables[i].Rows[j]["Yr"].ToString() + ") with invoice date " + dtsDuplicate.Tables[i].Rows[j]["DATE"].ToString() + " in excel sheet";
                            }
                            else
                            {
                                msg = "Invoice no. (" + dtsDuplicate.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dtsDuplicate.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + dtsDuplicate.Tables[i].Rows[j]["Yr"].ToString() + ") with invoice date " + dtsDuplicate.Tables[i].Rows[j]["DATE"].ToString();
                            }
                            inserterror("Sales", msg, "invoice no.", 0);
                        }
                        else if (i == 1)
                        {
                            if (dtsDuplicate.Tables[i].Rows[j]["source"].ToString().ToLower().Trim() == "excel")
                            {
                                msg = "Note no. (" + dtsDuplicate.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dtsDuplicate.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + dtsDuplicate.Tables[i].Rows[j]["Yr"].ToString() + ") with note date " + dtsDuplicate.Tables[i].Rows[j]["DATE"].ToString() + " in excel sheet";
                            }
                            else
                            {
                                msg = "Note no. (" + dtsDuplicate.Tables[i].Rows[j]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dtsDuplicate.Tables[i].Rows[j]["PERIOD"].ToString() + "/ " + dtsDuplicate.Tables[i].Rows[j]["Yr"].ToString() + ") with note date " + dtsDuplicate.Tables[i].Rows[j]["DATE"].ToString();
                            }
                            inserterror("Credit/Debit Note", msg, "Note no.", 0);
                        }
                        else if (i == 2)
                        {
                            DataRow[] foundRows;
                            // Finds the imported row whose InvNo, converted to string, equals the
                            // NoteNo. Single quotes are doubled so a number such as O'1 becomes
                            // 'O''1' inside the expression.
                            string strFil = "Convert(isnull(InvNo,''),'System.String')='" + dtsDuplicate.Tables[i].Rows[j]["NoteNo"].ToString().Replace("'", "''") + "'";
                            foundRows = tbl1b2b.Select(strFil);
                            if (foundRows.Length > 0)
                            {
                                // Only the first matching row is reported, with its position in
                                // tbl1b2b plus 5 as the row number. A NoteNo with no matching row
                                // produces no error.
                                int rIndex = tbl1b2b.Rows.IndexOf(foundRows[0]);
                                inserterror("cdnr", ((("GSTIN no. is wrong. As per our database for invoice no. (" + dtsDuplicate.Tables[i].Rows[j]["InvoiceNo"].ToString()) + ") GSTIN should be (" + dtsDuplicate.Tables[i].Rows[j]["GSTIN_inv"].ToString() + ")") + "   in Period (" + dtsDuplicate.Tables[i].Rows[j]["Month_Name"].ToString() + "/ " + dtsDuplicate.Tables[i].Rows[j]["Yr"].ToString() + ")."), "GSTIN", (rIndex + 5), foundRows[0]);
                            }
                        }
                    }
                }
            }
            // Returns the tblError field, holding whatever inserterror has added; the imported
            // rows themselves are only in the tempdb tables.
            return tblError;
        }
    }
}
