/*
 * Holds the validation and table-shaping helpers used while importing GST spreadsheet rows. The
 * IGST decision combines row columns, the two state codes and a party category; that category
 * comes from a per-GSTIN cache, then a recipients table loaded once from the database, then the
 * caller's voucher table. inserterror collects every problem into the shared tblError table and
 * marks the offending row, and sets _is1000Error once the error count is too high. The other
 * helpers build column layouts, drop blank rows, number rows and flag blank mandatory cells, and
 * validate GSTINs with a cache and optional database and online checks. SaveAdvanceReceived passes
 * one advance-received line to a stored procedure.
 */
using System;
using System.Security.Cryptography;
using Excel;
using System.Data;
using EvraNia.CommFunctions;
using System.Data.Common;
using System.Collections.Generic;
using GSTExtLib;
namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        /// <summary>
        /// Each member has an explicit number, so stored or compared values stay fixed if members
        /// are reordered.
        /// </summary>
        public enum ExecutionSource
        {
            Exe = 1,
            Software = 2,
            WithSqlParameters = 3,
            Web = 4,
            EXCEL_GST = 5,
            serverapplication = 6,
        }

        /// <summary>
        /// Callback signatures for import progress; each receives a single event-args object.
        /// </summary>
        public delegate void XLFailed(XLFailedEventArgs e);
        public delegate void XLSuccess(XLSuccessEventArgs e);
        public delegate void XLStatusTextChanged(XLStatusTextChangedEventArgs e);
        public delegate void XLComplete(XLCompleteEventArgs e);
        public delegate void XLStart(XLStartEventArgs e);

        /// <summary>
        /// Without a table type the cdnr SEZ lookup can never run, so only row columns and the two
        /// state codes decide.
        /// </summary>
        public bool isIGST_apply(string mainPartyState, string currParty_Statepos, DataRow row) { return isIGST_apply(mainPartyState, currParty_Statepos, row, "", "", ""); }

        public bool isIGST_apply(string mainPartyState, string currParty_Statepos, DataRow row, string tbltype, string codeNo, string year)
        {
            // An empty table means getPartyCategory skips its voucher-table fallback.
            DataTable tbltemp = new DataTable();
            return isIGST_apply(mainPartyState, currParty_Statepos, row, tbltype, codeNo, year, tbltemp);
        }
        /// <summary>
        /// Decides IGST versus intra-state tax for one row. A supply_type column, when present,
        /// settles it alone: "inter state" gives true, anything else false. Otherwise differing
        /// trimmed states give true; equal states give true only for ExpType WPAY or WOPAY. For
        /// example, states "27" and "27" with ExpType "WOPAY" give true, and without an ExpType
        /// column they give false. The Reccat and cdnr checks after that can only turn the result
        /// to true, never back to false.
        /// </summary>
        public bool isIGST_apply(string mainPartyState, string currParty_Statepos, DataRow row, string tbltype, string codeNo, string year, DataTable tbltemp)
        {
            bool igst_apply = false;
            // Comparison is case-insensitive because both sides are lower-cased.
            if (row.Table.Columns.Contains("supply_type"))
            {
                if (row["supply_type"].ToString().ToLower() == "Inter State".ToLower())
                    igst_apply = true;
                else if (row["supply_type"].ToString().ToLower() == "Intra State".ToLower())
                    igst_apply = false;
            }
            else
            {
                // Once the states differ, the else-if chain ends here and ExpType is not read.
                if (mainPartyState.Trim() != currParty_Statepos.Trim())
                    igst_apply = true;
                else if (row.Table.Columns.Contains("ExpType"))
                {
                    if (row["ExpType"].ToString() == "WPAY")
                        igst_apply = true;
                    else if (row["ExpType"].ToString() == "WOPAY")
                        igst_apply = true;
                }
                else
                    igst_apply = false;

                // Runs whatever the state comparison gave, so an SEZ or intra-state-IGST recipient
                // category forces IGST even between equal states.
                if (row.Table.Columns.Contains("Reccat"))
                {
                    if (row["Reccat"].ToString().ToLower().Contains("sez"))
                    {
                        igst_apply = true;
                    }
                    if (row["Reccat"].ToString().ToLower().Contains("Intra-State supplies attracting IGST".ToLower()))
                    {
                        igst_apply = true;
                    }
                }
                // Requires a GSTIN column on the row; the category lookup may hit the database the
                // first time it runs.
                if (tbltype == "cdnr" && getPartyCategory(row["GSTIN"].ToString(), codeNo, year, tbltemp).ToLower() == "sez")
                {
                    igst_apply = true;
                }
            }
            return igst_apply;
        }

        /// <summary>
        /// The empty voucher table turns off the fallback lookup, so unknown parties come back as
        /// "Regular".
        /// </summary>
        private string getPartyCategory(string gstin, string codeNo, string year)
        {
            DataTable tblvoucher = new DataTable();
            return getPartyCategory(gstin, codeNo, year, tblvoucher);
        }
        /// <summary>
        /// Finds a party category in three steps. First the dic_Receipent cache, keyed on the GSTIN
        /// as passed, untrimmed. Then the PartyType1 column of tblrecdtl, matched on the trimmed
        /// GSTIN. Then the first matching tblvoucher row, using its Reccat column or else
        /// PARTYTYPE. An empty result becomes "Regular", and the answer is cached either way. The
        /// cache does not include codeNo or year, so a GSTIN keeps its first answer for the rest of
        /// this object's life.
        /// </summary>
        private string getPartyCategory(string gstin, string codeNo, string year, DataTable tblvoucher)
        {
            string returnval = "";
            if (dic_Receipent.ContainsKey(gstin))
            {
                dic_Receipent.TryGetValue(gstin, out returnval);
                return returnval;
            }
            DataRow[] rec_rows;
            // The recipients table is filled only while empty, so later calls reuse rows fetched
            // for the codeNo and year of the first call.
            if (tblrecdtl.Rows.Count == 0)
            {
                dcngst = new dataConnSQL(DB.ID, Convert.ToInt32(year));
                try
                {
                    // Single quotes in codeNo are doubled so the value stays inside its SQL string
                    // literal.
                    string queryString = "select dbo.getPartyTypeToDty(isnull(PartyType,'')) as PartyType1,* from tbl_gst_RecipientsDtl where codeno='" + (codeNo ?? "").Replace("'", "''") + "' and is_deleted='false'";
                    tblrecdtl = dcngst.FillDataset(queryString, CommandType.Text).Tables[0];
                }
                catch (Exception err) { throw err; }
            }
            rec_rows = tblrecdtl.Select("GSTIN_UID='" + gstin.Trim() + "'");
            if (rec_rows.Length != 0)
            {
                returnval = rec_rows[0]["PartyType1"].ToString();
            }
            else
                returnval = "";

            // The voucher table is consulted only when the recipients table had no match and the
            // caller supplied rows.
            if (returnval == "" && tblvoucher.Rows.Count > 0)
            {
                rec_rows = null;
                rec_rows = tblvoucher.Select("GSTIN='" + gstin.Trim() + "'");
                if (rec_rows.Length != 0)
                {
                    if (tblvoucher.Columns.Contains("Reccat"))
                    {
                        returnval = rec_rows[0]["Reccat"].ToString();
                    }
                    else
                    {
                        returnval = rec_rows[0]["PARTYTYPE"].ToString(); ;
                    }
                }
            }

            if (returnval == "")
                returnval = "Regular";

            // Add cannot collide here because a cached key returns early above.
            dic_Receipent.Add(gstin, returnval);

            return returnval;
        }


        #region Function for get/check/ errors
        /// <summary>
        /// The overloads default the row number to 0, the invoice number to "" and the source row
        /// to null, then delegate to the full version.
        /// </summary>
        public void inserterror(string sheetname, string errorsesc, string errcol)
        {
            inserterror(sheetname, errorsesc, errcol, 0);
        }
        public void inserterror(string sheetname, string errorsesc, string errcol, long err_row)
        {
            inserterror(sheetname, errorsesc, errcol, err_row, "");
        }
        public void inserterror(string sheetname, string errorsesc, string errcol, long err_row, DataRow rw)
        {
            inserterror(sheetname, errorsesc, errcol, err_row, "", rw);
        }
        public void inserterror(string sheetname, string errorsesc, string errcol, long err_row, string invno)
        {
            inserterror(sheetname, errorsesc, errcol, err_row, invno, null);
        }
        /// <summary>
        /// Records one error in tblError and, when a source row is given, marks that row. The error
        /// table gets its four text columns the first time it has none. A blank sheet name becomes
        /// an "Invalid Sheet" entry with cleared text and sets _is1000Error. A non-empty
        /// EcomSheetName replaces whatever sheet was passed. A non-empty invoice number is stored
        /// in Error_Row in place of the numeric row.
        /// </summary>
        public void inserterror(string sheetname, string errorsesc, string errcol, long err_row, string invno, DataRow rw)
        {
            bool insertrow = true;
            if (tblError.Columns.Count == 0)
            {
                tblError = new DataTable();
                tblError.TableName = "XlError";
                tblError.Columns.Add(new DataColumn("Error_Sheet"));
                tblError.Columns.Add(new DataColumn("Error"));
                tblError.Columns.Add(new DataColumn("Error_Column"));
                tblError.Columns.Add(new DataColumn("Error_Row"));
            }
            // Set before any early decision, so it is true even when the duplicate check below
            // suppresses the new row.
            isErrorExists = true;
            DataRow rerr = tblError.NewRow();
            if (sheetname == "")
            {
                sheetname = "Invalid Sheet";
                errorsesc = errcol = "";
                err_row = 0;
                _is1000Error = true;
            }

            if (EcomSheetName != "")
                sheetname = EcomSheetName;

            rerr["Error_Sheet"] = sheetname;
            rerr["Error"] = errorsesc;
            rerr["Error_Column"] = errcol;
            // Error_Row is a text column, so it can hold either an invoice number or a row number.
            if (invno != "")
                rerr["Error_Row"] = invno;
            else
                rerr["Error_Row"] = err_row.ToString();

            if (rw != null)
            {
                // With codelist "1", the message gains the note or invoice number and the
                // codeno_lst value. Note numbers win over invoice numbers, and blank ones are
                // skipped.
                if (codelist == "1" && rw.Table.Columns.Contains("codeno_lst"))
                {
                    if (rw.Table.Columns.Contains("NoteNo") && rw["NoteNo"].ToString().Trim().Length > 0)
                        errorsesc = errorsesc + " (note no.=" + rw["NoteNo"].ToString() + ") in codeno=" + rw["codeno_lst"].ToString();
                    else if (rw.Table.Columns.Contains("InvNo") && rw["InvNo"].ToString().Trim().Length > 0)
                        errorsesc = errorsesc + " (invoice no.=" + rw["InvNo"].ToString() + ") in codeno=" + rw["codeno_lst"].ToString();
                    else
                        errorsesc = errorsesc + " in codeno=" + rw["codeno_lst"].ToString();
                }

                // Suppresses repeats: if the row already says "Error: " plus this same message,
                // ignoring case, nothing is added and the row is left untouched. Example: Error
                // "error: bad rate" and message "Bad rate" give no new entry.
                if (rw.Table.Columns.Contains("Error") && rw["Error"].ToString().ToLower() == ("Error: " + errorsesc).ToLower())
                {
                    insertrow = false;
                }

                if (insertrow)
                {
                    if (rw.Table.Columns.Contains("isNotValid"))
                        rw["isNotValid"] = "1";
                    if (rw.Table.Columns.Contains("Error"))
                        rw["Error"] = "Error: " + errorsesc;

                    #region Validate date
                    // The date columns are rewritten into checkDate's dd-MMM-yyyy form; unreadable
                    // or placeholder dates become null.
                    if (rw.Table.Columns.Contains("InvDate"))
                        rw["InvDate"] = checkDate(rw["InvDate"]?.ToString() + "");

                    if (rw.Table.Columns.Contains("OrgInvDate"))
                        rw["OrgInvDate"] = checkDate(rw["OrgInvDate"]?.ToString() + "");

                    if (rw.Table.Columns.Contains("NoteDate"))
                        rw["NoteDate"] = checkDate(rw["NoteDate"]?.ToString() + "");
                    #endregion
                }
                // Replaces the text set above, so the error table holds the extended message that
                // matches the row's own Error value.
                rerr["Error"] = errorsesc;
            }
            if (insertrow)
                tblError.Rows.Add(rerr);

            // Also triggered by the blank-sheet case above; the flag is only ever set here, never
            // cleared.
            if (tblError.Rows.Count > 1000)
                _is1000Error = true;

        }
        /// <summary>
        /// Maps a period code to its display name. 1–12 are months, 13 is "Annual", and 21–24 are
        /// quarters starting with April-June. Any other code gives "".
        /// </summary>
        public string getmontName(int xlprd)
        {
            string retval = "";
            switch (xlprd)
            {
                case 1:
                    retval = "January";
                    break;
                case 2:
                    retval = "February";
                    break;
                case 3:
                    retval = "March";
                    break;
                case 4:
                    retval = "April";
                    break;
                case 5:
                    retval = "May";
                    break;
                case 6:
                    retval = "June";
                    break;
                case 7:
                    retval = "July";
                    break;
                case 8:
                    retval = "August";
                    break;
                case 9:
                    retval = "September";
                    break;
                case 10:
                    retval = "October";
                    break;
                case 11:
                    retval = "November";
                    break;
                case 12:
                    retval = "December";
                    break;
                case 13:
                    retval = "Annual";
                    break;
                case 21:
                    retval = "April-June";
                    break;
                case 22:
                    retval = "July-September";
                    break;
                case 23:
                    retval = "October-December";
                    break;
                case 24:
                    retval = "January-March";
                    break;
            }
            return retval;
        }
        /// <summary>
        /// Same codes as getmontName but with short names, Q1–Q4 for 21–24; unknown codes give "".
        /// </summary>
        public string getmontName_short(int xlprd)
        {
            string retval = "";
            switch (xlprd)
            {
                case 1:
                    retval = "Jan";
                    break;
                case 2:
                    retval = "Feb";
                    break;
                case 3:
                    retval = "Mar";
                    break;
                case 4:
                    retval = "Apr";
                    break;
                case 5:
                    retval = "May";
                    break;
                case 6:
                    retval = "Jun";
                    break;
                case 7:
                    retval = "Jul";
                    break;
                case 8:
                    retval = "Aug";
                    break;
                case 9:
                    retval = "Sep";
                    break;
                case 10:
                    retval = "Oct";
                    break;
                case 11:
                    retval = "Nov";
                    break;
                case 12:
                    retval = "Dec";
                    break;
                case 13:
                    retval = "Ann";
                    break;
                case 21:
                    retval = "Q1";
                    break;
                case 22:
                    retval = "Q2";
                    break;
                case 23:
                    retval = "Q3";
                    break;
                case 24:
                    retval = "Q4";
                    break;
            }
            return retval;
        }
        /// <summary>
        /// Characters matched by regexAmount are removed before parsing, and a failed parse leaves
        /// 0. For example, text that is still non-numeric after stripping returns 0 rather than
        /// throwing.
        /// </summary>
        public int checkInt(string amt)
        {
            int result = 0;
            amt = System.Text.RegularExpressions.Regex.Replace(amt, regexAmount, "");
            int.TryParse(amt, out result);
            return result;
        }
        public decimal checkDec(string amt)
        {
            decimal result = 0;
            // Any value containing "/" is read as 0 before stripping, so it never becomes a
            // number.
            if (amt.Contains("/"))
            {
                amt = "0";
            }
            amt = System.Text.RegularExpressions.Regex.Replace(amt, regexDecimal, "");
            decimal.TryParse(amt, out result);
            return result;
        }
        /// <summary>
        /// True when removing every regexVoucherNo match leaves nothing, so an empty string also
        /// counts as valid.
        /// </summary>
        public bool isvalidvno(string vno)
        {
            if (System.Text.RegularExpressions.Regex.Replace(vno, regexVoucherNo, "").Length > 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Validates a GSTIN and remembers the answer in dicGstin under its cleaned form. Checks
        /// run in order: exact length 15, one of three character patterns, then the gstin table. A
        /// row there with a non-empty rgdt makes the number valid even if no pattern matched.
        /// Otherwise, when CheckGSTIN_Site is on, a pattern-valid number is still rejected if it is
        /// in tblInvalidGstin or the online lookup answers "error:INVALID". An empty value is valid
        /// and is not cached.
        /// </summary>
        public bool isvalidGSTIN(string GSTIN_n)
        {
            string GSTIN = System.Text.RegularExpressions.Regex.Replace(GSTIN_n.Trim(), regexStrAmt, "");

            // The message is prepared before any check, so callers reading strGstinMsg after a
            // false result get the format message unless the site checks replace it.
            strGstinMsg = "";
            strGstinMsg = "Please Enter correct GSTIN, " + GSTIN + " is incorrect";
            string ret_val = "";
            // A cached answer returns at once, so the database and online checks run at most once
            // per cleaned GSTIN.
            if (dicGstin.ContainsKey(GSTIN))
            {
                dicGstin.TryGetValue(GSTIN, out ret_val);
                if (ret_val.ToUpper() == "TRUE")
                    return true;
                else
                    return false;
            }

            bool IsValid = true;
            if (GSTIN.Length == 0)
            {
                return IsValid;
            }
            if (GSTIN.Length > 15)
            {
                IsValid = false;
            }
            if (GSTIN.Length < 15)
            {
                IsValid = false;
            }
            if (IsValid == false) return IsValid;
            // Each pattern covers exactly 15 characters (2+5+4+1+3, 4+3+5+3 and 2+4+5+1+3). With
            // the length already fixed at 15, an unanchored match must span the whole string.
            string valid_ptrn = @"[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z]{1}[A-Z0-9]{3}";

            IsValid = System.Text.RegularExpressions.Regex.Match(GSTIN, valid_ptrn).Success;
            if (!IsValid)
            {
                valid_ptrn = @"[0-9]{4}[A-Z]{3}[0-9]{5}[A-Z0-9]{3}";
                IsValid = System.Text.RegularExpressions.Regex.Match(GSTIN, valid_ptrn).Success;
            }
            if (!IsValid)
            {
                valid_ptrn = @"[0-9]{2}[A-Z]{4}[0-9]{5}[A-Z]{1}[A-Z0-9]{3}";
                IsValid = System.Text.RegularExpressions.Regex.Match(GSTIN, valid_ptrn).Success;
            }

            #region "validate the gstin from database"
            // This lookup uses the value as passed, not the cleaned one.
            System.Data.DataRow[] checkgstin_rows = tblGstnDb.Select("gstin='" + GSTIN_n + "'");
            if (checkgstin_rows.Length > 0 && checkgstin_rows[0]["rgdt"].ToString() != "")
            {
                IsValid = true;
            }
            else
            {
                if (CheckGSTIN_Site)
                {
                    if (IsValid)
                    {
                        // invgstnrow is a shared field; the check only stops numbers that passed
                        // the pattern test.
                        invgstnrow = tblInvalidGstin.Select("invgstin='" + GSTIN + "'");
                        if (invgstnrow.Length > 0)
                        {
                            strGstinMsg = "Please Enter Valid GSTIN, " + GSTIN + " is invalid";
                            IsValid = false;
                        }
                    }

                    if (IsValid)
                    {
                        EvraNia.GSTINDetails objgstindetails = new EvraNia.GSTINDetails();
                        // The online lookup runs only for numbers not already found registered in
                        // tblGstnDb and not listed as invalid.
                        if (objgstindetails.GetGSTINDetails(GSTIN, false).Trim().ToUpper() == ("error:INVALID").ToUpper())
                        {
                            strGstinMsg = "Please Enter Valid GSTIN, " + GSTIN + " is invalid";
                            IsValid = false;

                        }
                    }
                }
            }
            #endregion

            if (IsValid)
                ret_val = "TRUE";
            else
                ret_val = "FALSE";

            dicGstin.Add(GSTIN, ret_val);
            return IsValid;
        }
        /// <summary>
        /// A lighter check with no cache, message, database or online lookup. Blank is valid,
        /// length must be 15, and only the first pattern is tried, anchored at the start.
        /// </summary>
        public bool isGSTINValid(string GSTIN_n)
        {
            string GSTIN = GSTIN_n.Trim();
            bool IsValid = true;
            if (GSTIN.Length == 0)
            {
                return IsValid;
            }
            if (GSTIN.Length > 15)
            {
                IsValid = false;
            }
            if (GSTIN.Length < 15)
            {
                IsValid = false;
            }
            if (IsValid == false) return IsValid;
            string valid_ptrn = @"^[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z]{1}[A-Z0-9]{3}";

            IsValid = System.Text.RegularExpressions.Regex.IsMatch(GSTIN, valid_ptrn);

            return IsValid;

        }
        /// <summary>
        /// Returns the date as dd-MMM-yyyy, or null for blank input. A failed TryParse leaves
        /// DateTime.MinValue, which prints as 01-Jan-0001 and is therefore mapped to null. The
        /// 01-Jan-1900 placeholder is treated the same way.
        /// </summary>
        public string checkDate(string Dte)
        {
            string reformattedDate = Dte.ToString().Trim();
            DateTime retVal;
            string retDt = null;
            try
            {
                if (reformattedDate != "")
                {
                    DateTime.TryParse(reformattedDate, out retVal);
                    if (retVal.ToString("dd-MMM-yyyy") == "01-Jan-0001" || retVal.ToString("dd-MMM-yyyy") == "01-Jan-1900")
                    {
                        retDt = null;
                    }
                    else
                    {
                        retDt = retVal.ToString("dd-MMM-yyyy");
                    }
                }
            }
            catch (Exception ex)
            {
                retDt = null;
            }
            return retDt;
        }
        #endregion

        #region for Set datatable
        /// <summary>
        /// Builds the columns of an empty table from a comma-separated header list. For example,
        /// "GSTIN,InvNo" gives GSTIN, InvNo, Client_Id, FinYear, Period, supplytype and RowIndex,
        /// plus isNotValid and Error when asked. A header name that repeats an existing column
        /// makes Columns.Add throw.
        /// </summary>
        public void funSetTblHeadinginblanktable(string sHeading, ref DataTable dt)
        {
            funSetTblHeadinginblanktable(sHeading, ref dt, false);
        }
        public void funSetTblHeadinginblanktable(string sHeading, ref DataTable dt, bool isNotValid)
        {
            string[] sHeadingArray = sHeading.Split(',');
            for (int k = 0; k < sHeadingArray.Length; k++)
            {
                dt.Columns.Add(sHeadingArray[k].ToString());
            }
            if (isNotValid)
                dt.Columns.AddRange(new System.Data.DataColumn[] { new System.Data.DataColumn("Client_Id"), new System.Data.DataColumn("FinYear"), new System.Data.DataColumn("Period"), new System.Data.DataColumn("supplytype"), new System.Data.DataColumn("RowIndex", typeof(int)), new System.Data.DataColumn("isNotValid", typeof(string)), new System.Data.DataColumn("Error", typeof(string)) });
            else
                dt.Columns.AddRange(new System.Data.DataColumn[] { new System.Data.DataColumn("Client_Id"), new System.Data.DataColumn("FinYear"), new System.Data.DataColumn("Period"), new System.Data.DataColumn("supplytype"), new System.Data.DataColumn("RowIndex", typeof(int)) });
            dt.AcceptChanges();
            // Default values copy the current code, year, period and supply type into every row
            // created later, so callers need not set them per row.
            dt.Columns["Client_Id"].DefaultValue = _CodeNo;
            dt.Columns["FinYear"].DefaultValue = _Year;
            dt.Columns["Period"].DefaultValue = _Period;
            dt.Columns["supplytype"].DefaultValue = _SupplyType;
            dt.AcceptChanges();
        }

        private void funSetTblHeading(string sHeading, ref DataTable dt)
        {
            funSetTblHeading(sHeading, ref dt, false);
        }
        /// <summary>
        /// Only the number of header names is used: the key is made of that many leading columns by
        /// position. For example, "a,b" keys columns 0 and 1 whatever their names.
        /// </summary>
        private void funSetTblindex(string sHeading, ref DataTable dt)
        {
            string[] sHeadingArray = sHeading.Split(',');

            DataColumn[] dcyPrimaryKey = new DataColumn[sHeadingArray.Length];
            for (int k = 0; k < sHeadingArray.Length; k++)
            {
                dcyPrimaryKey[k] = dt.Columns[k];
            }
            dt.PrimaryKey = dcyPrimaryKey;

        }
        /// <summary>
        /// Renames existing columns by position. Names beyond the column count are ignored, and a
        /// blank header leaves every name as it is. Unlike funSetTblHeadinginblanktable, it adds no
        /// RowIndex column and sets no defaults on the added columns.
        /// </summary>
        private void funSetTblHeading(string sHeading, ref DataTable dt, bool isNotValid)
        {

            string[] sHeadingArray = sHeading.Split(',');
            if (sHeading.Trim() != "")
            {
                for (int k = 0; k < sHeadingArray.Length; k++)
                {
                    if (dt.Columns.Count > k)
                    {
                        dt.Columns[k].ColumnName = sHeadingArray[k].ToString();
                    }
                }
            }
            else
            {
                sHeading = sHeading;
            }

            if (isNotValid)
                dt.Columns.AddRange(new System.Data.DataColumn[] { new System.Data.DataColumn("Client_Id"), new System.Data.DataColumn("FinYear"), new System.Data.DataColumn("Period"), new System.Data.DataColumn("supplytype"), new System.Data.DataColumn("isNotValid", typeof(string)), new System.Data.DataColumn("Error", typeof(string)) });
            else
                dt.Columns.AddRange(new System.Data.DataColumn[] { new System.Data.DataColumn("Client_Id"), new System.Data.DataColumn("FinYear"), new System.Data.DataColumn("Period"), new System.Data.DataColumn("supplytype") });
            dt.AcceptChanges();
        }

        /// <summary>
        /// Replaces the caller's table with a filtered copy and adds that copy to the DataSet. The
        /// original's DefaultView keeps the filter.
        /// </summary>
        private void funSetRowFilterAndAddToDS(ref DataTable dt, ref DataSet dsDt, string sFilterExpression)
        {
            DataView dv = null;
            dv = dt.DefaultView;
            dv.RowFilter = sFilterExpression;
            dt = dv.ToTable();
            dsDt.Tables.Add(dt);
        }
        /// <summary>
        /// Keeps only the rows that match the filter, by swapping the caller's table for a filtered
        /// copy.
        /// </summary>
        private void removeErrorRow(ref DataTable dt, string sFilterExpression)
        {
            DataView dv = null;
            dv = dt.DefaultView;
            dv.RowFilter = sFilterExpression;
            dt = dv.ToTable();
        }
        /// <summary>
        /// Adds one error per row matching the filter, using each row's Col_RowIndex as the row. It
        /// relies on tblError already having the four Error_* columns, as inserterror creates them.
        /// Because dt is not passed by ref, the caller's table is not replaced, but its DefaultView
        /// keeps the filter.
        /// </summary>
        private void funSetCoumnWiseCondition(DataTable dt, string sFilterExpression, string sMaindetoryCol, string sErrorSheetName, string errMsg)
        {

            DataView dv = new DataView();
            dv = dt.DefaultView;
            dv.RowFilter = sFilterExpression;
            dt = dv.ToTable();
            string[] sMaindetoryArray = sMaindetoryCol.Split(',');
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow rerr = tblError.NewRow();
                rerr["Error_Sheet"] = sErrorSheetName;
                rerr["Error"] = errMsg;
                rerr["Error_Column"] = sMaindetoryCol;
                rerr["Error_Row"] = dt.Rows[i]["Col_RowIndex"].ToString();
                tblError.Rows.Add(rerr);
            }

        }

      
        /// <summary>
        /// Despite its name, sFilterExpression is a comma-separated list of column names, and each
        /// one must exist. A row is deleted when the listed columns are all "" or "0". It is also
        /// deleted when the "section not supported" note, in either spacing, is met before any
        /// filled column. When _Period is above 12, "@" also counts as empty.
        /// </summary>
        public void funSetRowFilter_Index_Mandatory1(ref DataTable dt, string sFilterExpression)
        {
            bool isblank = false;
            string[] sMandetArray = sFilterExpression.Split(',');
            #region delete if all column are blank
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                isblank = true;
                for (int j = 0; j < sMandetArray.Length; j++)
                {
                    if (dt.Rows[i][sMandetArray[j]].ToString().Trim().ToLower() == "Note: This section is not supported in current Version of Tool. The details for this section needs to be added on GST Portal.  It shall be made available in subsequent releases.".ToLower())
                    {
                        isblank = true;
                        break;
                    }
                    else if (dt.Rows[i][sMandetArray[j]].ToString().Trim().ToLower() == "Note: This section is not supported in current Version of Tool. The details for this section needs to be added on GST Portal. It shall be made available in subsequent releases.".ToLower())
                    {
                        isblank = true;
                        break;
                    }
                    else if (dt.Rows[i][sMandetArray[j]].ToString().Trim() != "" && dt.Rows[i][sMandetArray[j]].ToString().Trim() != "0")
                    {
                        // Convert.ToInt32 throws if _Period is not numeric, so the period must be
                        // set before this runs.
                        if (Convert.ToInt32(_Period) > 12)
                        {
                            if (dt.Rows[i][sMandetArray[j]].ToString().Trim().ToLower() != "@")
                            {
                                isblank = false;
                                break;
                            }
                        }
                        else
                        {
                            isblank = false;
                            break;
                        }
                    }
                }
                if (isblank == true)
                {
                    dt.Rows[i].Delete();
                }
            }
            dt.AcceptChanges();

            // A second pass for periods above 12 drops rows whose listed columns hold only "", "0"
            // or "@".
            if (Convert.ToInt32(_Period) > 12)
            {
                #region  delete rows if all value = 0 and nill(@) value
                for (int l = 0; l < dt.Rows.Count; l++)
                {
                    isblank = true;
                    for (int k = 0; k < sMandetArray.Length; k++)
                    {
                        if (dt.Rows[l][sMandetArray[k]].ToString().Trim() != "" && dt.Rows[l][sMandetArray[k]].ToString().Trim() != "0" && dt.Rows[l][sMandetArray[k]].ToString().Trim() != "@")
                        {
                            isblank = false;
                            break;
                        }
                    }
                    if (isblank == true)
                    {
                        dt.Rows[l].Delete();
                        // AcceptChanges removes the row at once, so l is stepped back to recheck
                        // the row that moved into its place.
                        dt.AcceptChanges();
                        l--;
                    }
                }
                #endregion
            }
            #endregion
            // The column is only added here; its values stay empty.
            if (!dt.Columns.Contains("RowIndex"))
            {
                dt.Columns.Add(new System.Data.DataColumn("RowIndex", typeof(int)));
            }
        }
          
      
        /// <summary>
        /// Works like funSetRowFilter_Index_Mandatory1, but first keeps only the rows matching the
        /// filter and then checks every column. The RowIndex column is added before the scan, so
        /// its empty value counts as blank and does not keep a row alive.
        /// </summary>
        private void funSetRowFilter_Index_Mandatory2(ref DataTable dt, string sFilterExpression)
        {
            bool isblank = false;
            DataView dv = null;
            dv = dt.DefaultView;
            dv.RowFilter = sFilterExpression;
            dt = dv.ToTable();
            if (!dt.Columns.Contains("RowIndex"))
            {
                dt.Columns.Add(new System.Data.DataColumn("RowIndex", typeof(int)));
            }
            #region delete if all column are blank
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                isblank = true;
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    if (dt.Rows[i][dt.Columns[j].ColumnName].ToString().Trim().ToLower() == "Note: This section is not supported in current Version of Tool. The details for this section needs to be added on GST Portal.  It shall be made available in subsequent releases.".ToLower())
                    {
                        isblank = true;
                        break;
                    }
                    else if (dt.Rows[i][dt.Columns[j].ColumnName].ToString().Trim().ToLower() == "Note: This section is not supported in current Version of Tool. The details for this section needs to be added on GST Portal. It shall be made available in subsequent releases.".ToLower())
                    {
                        isblank = true;
                        break;
                    }
                    else if (dt.Rows[i][dt.Columns[j].ColumnName].ToString().Trim() != "" && dt.Rows[i][dt.Columns[j].ColumnName].ToString().Trim() != "0")
                    {
                        if (Convert.ToInt32(_Period) > 12)
                        {
                            if (dt.Rows[i][dt.Columns[j].ColumnName].ToString().Trim().ToLower() != "@")
                            {
                                isblank = false;
                                break;
                            }
                        }
                        else
                        {
                            isblank = false;
                            break;
                        }
                    }
                }
                if (isblank == true)
                {
                    dt.Rows[i].Delete();
                }
            }
            dt.AcceptChanges();
            if (Convert.ToInt32(_Period) > 12)
            {
                #region  delete rows if all value = 0 and nill(@) value
                for (int l = 0; l < dt.Rows.Count; l++)
                {
                    isblank = true;
                    for (int k = 0; k < dt.Columns.Count; k++)
                    {
                        if (dt.Rows[l][dt.Columns[k].ColumnName].ToString().Trim() != "" && dt.Rows[l][dt.Columns[k].ColumnName].ToString().Trim() != "0" && dt.Rows[l][dt.Columns[k].ColumnName].ToString().Trim() != "@")
                        {
                            isblank = false;
                            break;
                        }
                    }
                    if (isblank == true)
                    {
                        dt.Rows[l].Delete();
                        dt.AcceptChanges();
                        l--;
                    }
                }
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// Filters the table, then numbers rows from the second one on as i plus iRowIdxAddition.
        /// For example, an addition of 5 gives row 3 the number 8. Each row with a blank mandatory
        /// cell gets one error in tblError. Empty strings and DBNull both read as "", and the entry
        /// names only the last blank column in the list.
        /// </summary>
        private void funSetRowFilter_Index_Mandatory(ref DataTable dt, string sFilterExpression, string sMaindetoryCol, int iRowIdxAddition, string sErrorSheetName)
        {
            DataView dv = null;
            string sColName = "";
            dv = dt.DefaultView;
            dv.RowFilter = sFilterExpression;
            dt = dv.ToTable();
            string[] sMaindetoryArray = sMaindetoryCol.Split(',');
            if (!dt.Columns.Contains("Col_RowIndex"))
            {
                dt.Columns.Add(new System.Data.DataColumn("Col_RowIndex", typeof(int)));
            }
            for (int i = 1; i < dt.Rows.Count; i++)
            {
                dt.Rows[i]["Col_RowIndex"] = i + iRowIdxAddition;

                sColName = "";
                for (int j = 0; j < sMaindetoryArray.Length; j++)
                {
                    if (dt.Rows[i][sMaindetoryArray[j]].ToString() == "")
                    {
                        sColName = sMaindetoryArray[j].ToString();
                    }
                }
                if (sColName != "")
                {
                    DataRow rerr = tblError.NewRow();
                    rerr["Error_Sheet"] = sErrorSheetName;
                    rerr["Error"] = "Mandatory fields can not be left blank";
                    rerr["Error_Column"] = sColName;
                    rerr["Error_Row"] = i + iRowIdxAddition;
                    tblError.Rows.Add(rerr);
                }
            }
        }
        #endregion
       
        /// <summary>
        /// Sends one advance-received line to usp_gst_invoicerevcrd with query type 4. An autoid is
        /// passed only when ItemAutoID is positive. The scalar result, converted to int, is
        /// returned as the record id.
        /// </summary>
        public int SaveAdvanceReceived(int Year, string Period, string CodeNo, int ItemAutoID, string hsn_sc, decimal txval, decimal irt, decimal iamt, decimal crt, decimal camt, decimal srt, decimal samt, string desc, decimal CessRate, decimal CessAmt, string rec_name, string statename, string GSTIN, string DocNo, string DocDate)
        {
            try
            {
                dicParam = new Dictionary<string, string>();
                dicParam.Add("@qrytype", (4).ToString());
                if (ItemAutoID > 0)
                {
                    dicParam.Add("@autoid", (ItemAutoID).ToString());
                }

                dicParam.Add("@codeNo", CodeNo.ToString());
                dicParam.Add("@finyear", Year.ToString());
                dicParam.Add("@period", Period.ToString());
                dicParam.Add("@hsn_sc", hsn_sc.ToString());
                dicParam.Add("@desc", desc.ToString());
                dicParam.Add("@state", statename.ToString());
                dicParam.Add("@GSTIN", GSTIN.ToString());
                dicParam.Add("@rec_name", rec_name.ToString());
                dicParam.Add("@txval", txval.ToString());
                dicParam.Add("@irt", irt.ToString());
                dicParam.Add("@iamt", iamt.ToString());
                dicParam.Add("@crt", crt.ToString());
                dicParam.Add("@camt", camt.ToString());
                dicParam.Add("@srt", srt.ToString());
                dicParam.Add("@samt", samt.ToString());
                dicParam.Add("@CessRate", CessRate.ToString());
                dicParam.Add("@CessAmt", CessAmt.ToString());
                dicParam.Add("@DocNo", DocNo.ToString());
                dicParam.Add("@DocDate", DocDate.ToString());
                strParm = "";
                // Parameter names are joined with "~" and their values fill a parallel array in
                // the same pass, so each name and value share one position.
                string[] strPathParts = new string[dicParam.Count];
                lpi = 0;
                foreach (KeyValuePair<string, string> kvp in dicParam)
                {
                    if (strParm == "")
                    {
                        strParm = kvp.Key.ToString();
                    }
                    else
                    {
                        strParm = strParm + "~" + kvp.Key.ToString();
                    }
                    strPathParts[lpi] = kvp.Value;
                    lpi++;
                }

                // The connection is created per call for the given year; the shared dcngst field
                // is replaced each time.
                dcngst = new dataConnSQL(DB.ID, Convert.ToInt32(Year));
                ItemAutoID = Convert.ToInt32(dcngst.ExecSclrQry("usp_gst_invoicerevcrd", strParm, strPathParts));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ItemAutoID;
        }
    }
}
