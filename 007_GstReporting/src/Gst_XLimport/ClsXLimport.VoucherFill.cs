/*
 * Converts each row of an imported sheet table into accounting rows: one voucher header per
 * distinct document, a party ledger line for it, and one or more item lines with taxable value,
 * rates and tax amounts. Rows are grouped by a match key made from document number, voucher type
 * and, depending on sheet and supply direction, GSTIN, party name or date. dic_voucher maps that
 * key to a voucher id, and dic_ledger keeps the first row's value, GSTIN and party name so later
 * rows with the same id can be checked against it. Each row is validated through inserterror and
 * helper lookups. Its header, ledger and item rows are appended to the caller's tables only when
 * isErrorExists is still false at the end of that row. Instance state (template flags, period,
 * counters and the shared common tables) steers every branch, progress goes to a log file, and the
 * HTTP response is flushed once per row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.IO;
using EvraNia.CommFunctions;
using Excel;
using System.Net.Mime;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Gst_XLimport;
namespace Gst_XLimport
{
    public partial class ClsXLimport
    {

        /// <summary>
        /// Fills tblvoucher, tblledger and tblinventory from tbl1b2b. VOUCHERTYPENAME is the type
        /// written on non-note documents, and tbltype selects the sheet rules (b2b, cdnr, cdnur,
        /// exemp, exempcmp, impg, imps, b2bur, b2cs and others). codeNo, year and Period stamp
        /// every output row, SupplyType is "in" or "out", and partygstin gives the state code used
        /// for place-of-supply checks. onlyImpb2cs and softTemp choose between the two column
        /// layouts handled below.
        /// </summary>
        public void fillinvoucher_ledger_inv(DataTable tbl1b2b, DataTable tblvoucher, DataTable tblledger, DataTable tblinventory,
            string VOUCHERTYPENAME, string tbltype, string codeNo, string year, string Period,
            string SupplyType, string partygstin, bool onlyImpb2cs, bool softTemp)
        {
            // The argument only fills _SupplyType when the instance has none yet, so a value set
            // by an earlier call keeps priority over this call's SupplyType.
            if (string.IsNullOrEmpty(_SupplyType))
            {
                _SupplyType = SupplyType;
            }
            // An empty source table returns before any log is written, any counter is read or any
            // output row is created.
            if (tbl1b2b.Rows.Count <= 0)
            {
                return;
            }
            // These three rows are recreated at the top of every iteration and are only appended
            // to their tables near the end of it.
            DataRow voucherinv, voucherledger, itemDetail_row;
            // Id of the voucher the current source row belongs to: either a newly allocated id or
            // the id already stored in dic_voucher for the same key.
            long lon_voucher_id;
            // isnotcalHSN enables the later rule that writes NA into QuantityUnit for HSNs
            // starting with 99 and for service lines. It reads the instance fields _Year and
            // _Period, not the year and Period arguments.
            bool isnotcalHSN = false;
            if (System.Convert.ToInt32(_Year) >= 2021)
            {
                // Year 2021 is the only year from 2021 on that can keep the flag false, and only
                // when _Period is 4; every later year sets it.
                if (System.Convert.ToInt32(_Year) == 2021 && System.Convert.ToInt32(_Period) == 4)
                {
                    isnotcalHSN = false;
                }
                else
                {
                    isnotcalHSN = true;
                }
            }
            // Creates the log folder on first use so that appending to the per-period log file
            // below does not fail.
            var logDirPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!Directory.Exists(logDirPath))
            {
                Directory.CreateDirectory(logDirPath);
            }
            // MapPath resolves this relative path against the current request location, so this
            // first log line may land in a different folder from the one created above.
            string logfile = HttpContext.Current.Server.MapPath("log/logImp_" + codeNo + ".txt");
            writeinlog(logfile, "Process start for  " + tbltype + "  " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

            // logfile is reassigned to a file per client, period and year; every writeinlog call
            // inside the loop appends to this file.
            logfile = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/log_" + codeNo + "_" + Period + "_" + year + ".txt");
            writeinlog(logfile, "Process start for  " + tbltype + " at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + System.Environment.NewLine);
            // i counts source rows from 1. Added to appendoRowInVoucher, it becomes the row
            // position reported by inserterror and written to the log, and it numbers generated
            // invoice numbers in the default mode.
            long i = 1;
            // Counter for generated document numbers. It is reset below from tblvoucher's row
            // count and may be moved to the voucher id counter in some modes.
            long inoice_no_manual = 1;
            // Highest voucher id known so far. It is seeded from the database or from tblvoucher,
            // bumped once before the loop and once for each new voucher.
            long max_voucher_id = 0;
            // Cleared here and again at the start of every row. A true value at the end of a row
            // stops that row's output from being added.
            isErrorExists = false;
            string strwhere, invoice_date, str_vouchertypename, note_vouchertypename, voucher_number, state_code, gstn_stateName;
            // Per-line accumulators. The Total* rate variables hold percentages, and ldlamt,
            // ldlcgstamt and ldlsgstamt hold the IGST, CGST and SGST amounts. They are reset
            // before each item line is built.
            decimal ldlrate, ldlamt, ldlcgstamt, ldlsgstamt, TotalAmt, Totaligstamt, Totalcgstamt, Totalsgstamt, Totalonetimeamount;
            str_vouchertypename = "";
            note_vouchertypename = "";
            invoice_date = "";
            strwhere = "";
            voucher_number = "";
            state_code = "";
            gstn_stateName = "";
            ldlrate = 0;
            ldlamt = 0;
            ldlcgstamt = 0;
            ldlsgstamt = 0;
            TotalAmt = 0;
            Totaligstamt = 0;
            Totalcgstamt = 0;
            Totalsgstamt = 0;
            Totalonetimeamount = 0;
            // Only a party GSTIN longer than two characters produces a state. Its first two
            // characters become state_code, the name from getgststatenamebycode is kept for the
            // POS helpers, and it is also stored in _gstn_posName. A shorter value leaves both
            // empty.
            if (partygstin.Length > 2)
            {
                state_code = partygstin.ToString().Substring(0, 2);
                gstn_stateName = getgststatenamebycode(state_code, year);
                _gstn_posName = gstn_stateName;
            }

            // Starts generated numbers after the rows already in tblvoucher; for example, a table
            // holding 7 rows makes the first generated number use 8.
            inoice_no_manual = tblvoucher.Rows.Count + 1;
            str_vouchertypename = tbltype;
            // For the soft template, the name used in error reports becomes a readable label for
            // b2b and the fixed CRDRNOTE for cdnr. CRDRNOTE later switches on voucher lookup by id
            // and accumulation of note value.
            if (softTemp)
            {
                if (tbltype == "b2b")
                {
                    str_vouchertypename = SupplyType == "out" ? "Outward Supply" : "Inward Supply";
                }
                else if (tbltype == "cdnr")
                {
                    str_vouchertypename = "CRDRNOTE";
                }
            }
            // Offset added to i (or to rowindex) in every row position passed to inserterror and
            // the log. The assignments below run in order and the last match wins: 4 by default, 3
            // for a soft-template b2cs-only import, 1 for Amazon or rowindex input, startMxRow
            // when positive, and 6 when Period is 21 or more outside the soft template.
            var appendoRowInVoucher = 4;
            if (onlyImpb2cs)
            {
                if (softTemp)
                {
                    appendoRowInVoucher = 3;
                }
            }

            if (isAmazonEcom)
            {
                appendoRowInVoucher = 1;
            }
            if (isRowindex)
            {
                appendoRowInVoucher = 1;
            }
            if (startMxRow > 0)
            {
                appendoRowInVoucher = startMxRow;
            }
            // Period must be numeric. Convert.ToInt16 is applied to it here and in many checks
            // below and throws FormatException otherwise.
            if (Convert.ToInt16(Period) >= 21 && !softTemp)
            {
                appendoRowInVoucher = 6;
            }
            // For the b2cs-only import, ids continue from the highest VOUCHER_Id already stored in
            // the database for this client and period rather than from tblvoucher, and the number
            // counter also advances one extra step.
            if (onlyImpb2cs)
            {
                // Single quotes in codeNo are doubled for the SQL literal. isnull makes the query
                // return 0 when no voucher exists yet.
                string strinv = "select isnull(max(VOUCHER_Id),0) from tempdb.dbo.tbl_gst_tally_vouchers WHERE Client_Id='" + (codeNo ?? "").Replace("'", "''") + "' and Period='" + Period + "'";
                DataTable tblinv = new DataTable();
                // dcngst is an instance field and is replaced by a fresh connection object each
                // time this branch runs.
                dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                tblinv = dcngst.FillDataset(strinv, CommandType.Text).Tables[0];
                if (tblinv.Rows.Count > 0)
                {
                    // If the returned value cannot be parsed, TryParse leaves max_voucher_id at 0.
                    long.TryParse(tblinv.Rows[0][0].ToString(), out max_voucher_id);
                }

                // Pre-increment before the loop: with a stored maximum of 10 this gives 11, and
                // the first new voucher in the loop then gets 12.
                max_voucher_id = max_voucher_id + 1;
                inoice_no_manual = inoice_no_manual + 1;
            }
            else
            {
                // MAX over an empty table yields DBNull, whose text is empty, so TryParse sets 0;
                // after this +1 and the +1 per new voucher, the first id is 2.
                long.TryParse(tblvoucher.Compute("MAX(VOUCHER_id)", "").ToString(), out max_voucher_id);
                max_voucher_id = max_voucher_id + 1;
                // In FlipkartConso and multi-import modes, generated numbers follow the voucher id
                // counter instead of the row count.
                if (ExtraParm == "FlipkartConso")
                {
                    inoice_no_manual = max_voucher_id;
                }
                if (isMultiImp)
                {
                    inoice_no_manual = max_voucher_id;
                }
            }
            // Keeps generated numbers from starting at zero.
            if (inoice_no_manual == 0)
            {
                inoice_no_manual = 1;
            }
            // Key is the strwhere filter text built for a row, value is its voucher id. A later
            // row with the identical key joins that voucher instead of creating a new one.
            Dictionary<string, long> dic_voucher = new Dictionary<string, long>();
            // Voucher id to the text "amount~GSTIN~ledger name" of the first committed row. Later
            // rows with the same id split it and compare their invoice value, GSTIN and party name
            // against it.
            Dictionary<long, string> dic_ledger = new Dictionary<long, string>();
            DataView dv_vch = null;
            DataView dv_11 = null;
            // DefaultView is a single view per table, so RowFilter values set on these views later
            // remain on tblvoucher and tbl1b2b after the method returns.
            if (tblvoucher != null)
                dv_vch = tblvoucher.DefaultView;
            if (tbl1b2b != null)
                dv_11 = tbl1b2b.DefaultView;
            // The loop walks tbl1b2b.Rows directly, so filters placed on dv_11 inside it do not
            // change which rows are visited.
            foreach (DataRow dr_11 in tbl1b2b.Rows)
            {
                // _is1000Error stops processing in the middle of the table. Rows already added to
                // the output tables stay in them.
                if (_is1000Error)
                {
                    return;
                }
                isErrorExists = false;
                // isRemoveInvlidRow is cleared for each row and read later before note value is
                // added to a CRDRNOTE header.
                isRemoveInvlidRow = false;

                // Notes take their number from NoteNo when that column exists and write the
                // trimmed value back into the source row; otherwise a number is generated from the
                // counter.
                if (tbltype == "cdnr" || tbltype == "cdnur")
                {
                    if (dr_11.Table.Columns.Contains("NoteNo"))
                    {
                        voucher_number = dr_11["NoteNo"].ToString().Trim();
                        dr_11["NoteNo"] = dr_11["NoteNo"].ToString().Trim();
                    }
                    else
                    {
                        // Generated form is tbltype-counter/Mon/yy, where Mon is the first three
                        // letters of getmontName_short for the period and yy is year without its
                        // first two digits. For year 2021 and counter 5 this is cdnr-5/Mon/21,
                        // with /BranchId appended when _BranchId is positive.
                        voucher_number = tbltype + "-" + inoice_no_manual.ToString() + "/" + getmontName_short(Convert.ToInt32(Period)).Substring(0, 3) + "/" + year.Substring(2) + "";
                        if (_BranchId > 0)
                        {
                            voucher_number = voucher_number + "/" + _BranchId.ToString();
                        }
                        // Numbers over 16 characters are shortened in two steps. First the
                        // tbltype- prefix is removed, then, if still too long, every slash. For
                        // example, cdnur-123/Mon/21/15 (19 characters) becomes 123/Mon/21/15 (13
                        // characters) after the first step. The result can still exceed 16.
                        if (voucher_number.Length > 16)
                        {
                            voucher_number = voucher_number.Replace(tbltype + "-", "");
                        }
                        if (voucher_number.Length > 16)
                        {
                            voucher_number = voucher_number.Replace("/", "");
                        }
                    }
                }
                else
                {
                    // A null or DBNull InvNo becomes an empty string and the trimmed value is
                    // written back. voucher_number gets single quotes doubled because it is
                    // embedded in filter strings further on.
                    if (dr_11.Table.Columns.Contains("InvNo"))
                    {
                        dr_11["InvNo"] = dr_11["InvNo"]?.ToString() + "";
                        dr_11["InvNo"] = dr_11["InvNo"].ToString().Trim();
                        voucher_number = Convert.ToString(dr_11["InvNo"]).Trim().Replace("'", "''");
                    }
                    else
                    {
                        // Without an InvNo column, FlipkartConso and multi-import modes number by
                        // inoice_no_manual and every other mode by the row counter i.
                        if (ExtraParm == "FlipkartConso" || isMultiImp)
                        {
                            voucher_number = tbltype + "-" + inoice_no_manual.ToString() + "/" + getmontName_short(Convert.ToInt32(Period)).Substring(0, 3) + "/" + year.Substring(2) + "";
                        }
                        else
                        {
                            voucher_number = tbltype + "-" + i.ToString() + "/" + getmontName_short(Convert.ToInt32(Period)).Substring(0, 3) + "/" + year.Substring(2) + "";
                        }

                        if (_BranchId > 0)
                        {
                            voucher_number = voucher_number + "/" + _BranchId.ToString();
                        }
                        // Same two-step shortening as for notes: drop the tbltype- prefix, then
                        // the slashes, whenever the text is over 16 characters.
                        if (voucher_number.Length > 16)
                        {
                            voucher_number = voucher_number.Replace(tbltype + "-", "");
                        }
                        if (voucher_number.Length > 16)
                        {
                            voucher_number = voucher_number.Replace("/", "");
                        }
                    }
                }
                // New rows take the column schema of their tables. For a row whose key was already
                // seen, voucherinv and voucherledger are either replaced by stored rows or simply
                // not added.
                voucherinv = tblvoucher.NewRow();
                voucherledger = tblledger.NewRow();
                itemDetail_row = tblinventory.NewRow();
                // Spaces are removed from the number, and the cleaned value, including any doubled
                // quotes, is written back to NoteNo or InvNo. This keeps the later dv_11 filters
                // on those columns matching the same text.
                voucher_number = voucher_number.Replace(" ", "");
                if (tbltype == "cdnr" || tbltype == "cdnur")
                {
                    if (dr_11.Table.Columns.Contains("NoteNo"))
                    {
                        dr_11["NoteNo"] = voucher_number;
                    }
                }
                else
                {
                    if (dr_11.Table.Columns.Contains("InvNo"))
                    {
                        dr_11["InvNo"] = voucher_number;
                    }
                }
                string partytaxno = "";
                string[] strSposState;
                string stateCode;
                // A null or DBNull GSTIN becomes empty and is trimmed in the source row.
                // partytaxno is upper-cased and stripped of everything outside 0-9 and A-Z; for
                // example, "ab-12 c" becomes "AB12C".
                if (dr_11.Table.Columns.Contains("GSTIN"))
                {
                    dr_11["GSTIN"] = dr_11["GSTIN"]?.ToString() + "";
                    dr_11["GSTIN"] = dr_11["GSTIN"].ToString().Trim();

                    if (dr_11["GSTIN"].ToString().Trim().Length > 0)
                    {
                        // stateCode holds only the regex pattern here, not a state code.
                        stateCode = "[^0-9A-Z]";
                        partytaxno = System.Text.RegularExpressions.Regex.Replace(dr_11["GSTIN"].ToString().Trim().ToUpper(), stateCode, "");
                        partytaxno = partytaxno.Replace("'", "");
                        partytaxno = partytaxno.Trim();
                    }
                }

                // The helpers return a '~'-separated text. Index 0 is compared with state codes
                // and prefixes exempt placeholders, index 1 becomes POS and ledger state, index 2
                // is the fallback party state code, and index 3 is the state name. A result with
                // fewer than four parts makes the index reads below throw.
                strSposState = null;
                // Soft-template imports other than b2cs-only use getbrinevikStatePos. All other
                // combinations go through getsatePos, which also receives the sheet type, supply
                // direction, company state and party GSTIN.
                if (softTemp && !onlyImpb2cs)
                {
                    strSposState = getbrinevikStatePos(dr_11, year, gstn_stateName).Split(new char[] { '~' });
                }
                else
                {
                    strSposState = getsatePos(tbltype, dr_11, SupplyType, state_code, softTemp, onlyImpb2cs, year, gstn_stateName, partytaxno).Split(new char[] { '~' });
                }
                // For exempt sheets the GSTIN is replaced. If the Desc text contains "to
                // registered persons", it becomes strSposState[0] plus a fixed suffix; otherwise
                // it is empty. That choice later sets PARTYTYPE to Registered or Unregistered. A
                // Desc column is required for these sheets.
                if (tbltype == "exemp" || tbltype == "exempcmp")
                {
                    if (dr_11["Desc"].ToString().ToLower().Contains("to registered persons"))
                    {
                        partytaxno = strSposState[0] + "XXXXX0000X1ZX";
                    }
                    else
                    {
                        partytaxno = "";
                    }
                }
                strwhere = "";
                string logmessage = "";
                // A blank number is only reported for these sheet types, with a message naming
                // Note No. for notes and Invoice No. otherwise. Other sheet types continue with an
                // empty number. Amazon input reports rowindex plus the offset instead of i.
                if (voucher_number.Trim() == "")
                {

                    if (tbltype == "cdnr" || tbltype == "cdnur" || tbltype == "b2b" || tbltype == "b2cl" || tbltype == "exp")
                    {
                        logmessage = "Invoice No. cannot be blank";
                        var errorfield = "Invoice No.";
                        if (tbltype == "cdnr" || tbltype == "cdnur")
                        {
                            errorfield = "Note No.";
                            logmessage = "Note No. cannot be blank";
                        }
                        if (isAmazonEcom)
                        {
                            inserterror(str_vouchertypename, logmessage, errorfield, Convert.ToInt64(dr_11["rowindex"].ToString()) + appendoRowInVoucher, dr_11);
                        }
                        else
                        {
                            inserterror(str_vouchertypename, logmessage, errorfield, (i + appendoRowInVoucher), dr_11);
                        }
                    }
                }
                // NoteType is trimmed and compared case-insensitively: C, Cr and Credit Note give
                // Credit Note; D, Dr and Debit Note give Debit Note. Because the type is part of
                // the key, a credit note and a debit note with the same number become two
                // vouchers.
                if (tbltype == "cdnr" || tbltype == "cdnur")
                {
                    note_vouchertypename = "";
                    if (dr_11["NoteType"].ToString().Trim().ToUpper() == "C".ToUpper())
                    {
                        note_vouchertypename = "Credit Note";
                    }
                    if (dr_11["NoteType"].ToString().Trim().ToUpper() == "D".ToUpper())
                    {
                        note_vouchertypename = "Debit Note";
                    }
                    if (dr_11["NoteType"].ToString().Trim().ToUpper() == "Cr".ToUpper())
                    {
                        note_vouchertypename = "Credit Note";
                    }
                    if (dr_11["NoteType"].ToString().Trim().ToUpper() == "Dr".ToUpper())
                    {
                        note_vouchertypename = "Debit Note";
                    }
                    if (dr_11["NoteType"].ToString().Trim().ToUpper() == "Credit Note".ToUpper())
                    {
                        note_vouchertypename = "Credit Note";
                    }
                    if (dr_11["NoteType"].ToString().Trim().ToUpper() == "Debit Note".ToUpper())
                    {
                        note_vouchertypename = "Debit Note";
                    }
                    if (note_vouchertypename.Length > 0)
                    {
                        strwhere = "VOUCHERNUMBER='" + voucher_number + "' and VOUCHERTYPENAME in ('" + note_vouchertypename + "')";
                    }

                    // A blank, R or any other unmatched type is reported, and the key falls back
                    // to the number alone. R matches both its own check and the generic unmatched
                    // check below, so it produces two messages.
                    if (dr_11["NoteType"].ToString() == "")
                    {
                        inserterror(str_vouchertypename, "Document Type cannot be blank in Note No.=" + voucher_number, "Document Type", i + appendoRowInVoucher, dr_11);
                        strwhere = "VOUCHERNUMBER='" + voucher_number + "'";
                    }
                    if (dr_11["NoteType"].ToString().Trim().ToUpper() == "R".ToUpper())
                    {
                        inserterror(str_vouchertypename, "Document Type R is not allowed.  Note No.=" + voucher_number, "Document Type", i + appendoRowInVoucher, dr_11);
                        strwhere = "VOUCHERNUMBER='" + voucher_number + "'";
                    }
                    if (note_vouchertypename == "" && dr_11["NoteType"].ToString() != "")
                    {
                        inserterror(str_vouchertypename, "In Document Type column " + dr_11["NoteType"].ToString() + " is not allowed. Only C/D allowed Note No.=" + voucher_number, "Document Type", i + appendoRowInVoucher, dr_11);
                        strwhere = "VOUCHERNUMBER='" + voucher_number + "'";
                    }
                }
                else
                {
                    // All non-note sheets key on the number plus the VOUCHERTYPENAME argument.
                    strwhere = "VOUCHERNUMBER='" + voucher_number + "' and VOUCHERTYPENAME='" + VOUCHERTYPENAME + "'";
                }
                // Inward keys add the supplier. b2b, impg and cdnr add the gstin cell, b2b and
                // impg rows without one add recname, and b2bur adds recname while Period is 13 or
                // less. So one invoice number from two suppliers gives two vouchers.
                if (SupplyType == "in")
                {
                    if (tbltype == "b2b" || tbltype == "impg" || tbltype == "cdnr")
                    {
                        strwhere = strwhere + " and gstin='" + dr_11["gstin"].ToString().Trim() + "'";
                    }
                    if (tbltype == "b2b" || tbltype == "impg")
                    {
                        if (dr_11["gstin"].ToString().Trim() == "" && dr_11.Table.Columns.Contains("recname"))
                        {
                            strwhere = strwhere + " and PARTYLEDGERNAME='" + dr_11["recname"].ToString().Trim() + "'";
                        }
                    }
                    if (tbltype == "b2bur" && Convert.ToInt16(Period) <= 13)
                    {
                        strwhere = strwhere + " and PARTYLEDGERNAME='" + dr_11["recname"].ToString().Trim() + "'";
                    }
                }
                // Outward b2b and cdnr keys add the date normalised by checkDate, NoteDate when
                // that column exists and InvDate otherwise. Equal numbers on different dates
                // therefore stay separate.
                if (SupplyType == "out")
                {
                    if (tbltype == "b2b" || tbltype == "cdnr")
                    {
                        if (dr_11.Table.Columns.Contains("NoteDate"))
                        {
                            dr_11["NoteDate"] = dr_11["NoteDate"]?.ToString() + "";
                            strwhere = strwhere + " and NoteDate='" + checkDate(dr_11["NoteDate"].ToString()) + "'";
                        }
                        else
                        {
                            dr_11["InvDate"] = dr_11["InvDate"]?.ToString() + "";
                            strwhere = strwhere + " and InvDate='" + checkDate(dr_11["InvDate"].ToString()) + "'";
                        }
                    }
                }
                // For Amazon or rowindex input, i is replaced by the row's own rowindex. Row
                // positions and later generated numbers then follow the sheet, and the end-of-loop
                // increment is overwritten by the next row.
                if (isAmazonEcom)
                {
                    i = Convert.ToInt64(dr_11["rowindex"].ToString());
                }
                if (isRowindex)
                {
                    i = Convert.ToInt64(dr_11["rowindex"].ToString());
                }
                // First row for this key: allocate the next id and build a new header. The id is
                // consumed even if the row later fails and its header is never added, so committed
                // ids can have gaps.
                if (!dic_voucher.ContainsKey(strwhere))
                {
                    max_voucher_id = max_voucher_id + 1;
                    lon_voucher_id = max_voucher_id;


                    voucherinv["Client_Id"] = codeNo;
                    voucherinv["FinYear"] = year;
                    voucherinv["Period"] = Period;
                    voucherinv["Supply_Type"] = SupplyType;
                    voucherinv["VOUCHER_id"] = lon_voucher_id.ToString();
                    voucherinv["GSTIN"] = partytaxno;
                    voucherinv["BranchId"] = _BranchId.ToString();
                    // Multi-import mode records each new document's number, GSTIN, source row and
                    // sheet name in the shared dtcr_common table for notes or dtsale_common for
                    // the rest. This happens before the row's errors are known. The row position
                    // falls back to i plus the offset when rowindex is blank, and the sheet name
                    // falls back to str_vouchertypename when EcomSheetName is empty.
                    if (isMultiImp_insert)
                    {
                        if (tbltype == "cdnr" || tbltype == "cdnur")
                        {
                            DataRow dr_cr = dtcr_common.NewRow();
                            dr_cr["NoteNo"] = voucher_number;
                            dr_cr["GSTIN"] = partytaxno;
                            if (dr_11["rowindex"].ToString() != "")
                            {
                                dr_cr["Rowindex"] = dr_11["rowindex"];
                            }
                            else
                            {
                                dr_cr["Rowindex"] = (i + appendoRowInVoucher).ToString();
                            }


                            if (EcomSheetName != "")
                            {
                                dr_cr["sheetName"] = EcomSheetName;
                            }
                            else
                            {
                                dr_cr["sheetName"] = str_vouchertypename;
                            }
                            dtcr_common.Rows.Add(dr_cr);
                        }
                        else
                        {
                            DataRow dr_sale = dtsale_common.NewRow();
                            dr_sale["InvNo"] = voucher_number;
                            dr_sale["GSTIN"] = partytaxno;
                            if (dr_11["rowindex"].ToString() != "")
                            {
                                dr_sale["Rowindex"] = dr_11["rowindex"];
                            }
                            else
                            {
                                dr_sale["Rowindex"] = (i + appendoRowInVoucher).ToString();
                            }
                            if (EcomSheetName != "")
                            {
                                dr_sale["sheetName"] = EcomSheetName;
                            }
                            else
                            {
                                dr_sale["sheetName"] = str_vouchertypename;
                            }
                            dtsale_common.Rows.Add(dr_sale);
                        }
                    }
                    // The document date comes from NoteDate for notes and InvDate otherwise,
                    // normalised by checkDate and written back to the source row. invoice_date is
                    // declared outside the loop, so when neither column exists the previous row's
                    // date is kept.
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        if (dr_11.Table.Columns.Contains("NoteDate"))
                        {
                            dr_11["NoteDate"] = checkDate(dr_11["NoteDate"]?.ToString() + "");
                            invoice_date = checkDate(dr_11["NoteDate"]?.ToString() + "");
                        }
                    }
                    else
                    {
                        if (dr_11.Table.Columns.Contains("InvDate"))
                        {
                            dr_11["InvDate"] = checkDate(dr_11["InvDate"]?.ToString() + "");
                            invoice_date = checkDate(dr_11["InvDate"]?.ToString() + "");
                        }
                    }
                    // A null result from checkDate is treated like an empty one, and an empty date
                    // leaves DATE and REFERENCEDATE unset.
                    if (invoice_date == null)
                    {
                        invoice_date = "";
                    }
                    if (invoice_date != "")
                    {
                        voucherinv["DATE"] = invoice_date;
                        voucherinv["REFERENCEDATE"] = invoice_date;
                    }

                    // A vchDate that is blank after normalisation takes the row's InvDate, so a
                    // sheet with vchDate needs an InvDate column as well.
                    if (dr_11.Table.Columns.Contains("vchDate"))
                    {
                        dr_11["vchDate"] = checkDate(dr_11["vchDate"]?.ToString() + "");
                        if (dr_11["vchDate"].ToString() == "")
                        {
                            dr_11["vchDate"] = dr_11["InvDate"];
                        }
                        voucherinv["vchDate"] = dr_11["vchDate"];
                    }


                    // Index 3 of the state result is the state name and index 1 the place of
                    // supply.
                    voucherinv["STATENAME"] = strSposState[3].ToString();
                    voucherinv["POS"] = strSposState[1].ToString();

                    // Notes also record the referenced invoice. OrgInvNo overrides InvNo when both
                    // columns exist, but for the date InvDate is used in preference to OrgInvDate.
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        if (dr_11.Table.Columns.Contains("InvNo"))
                        {
                            voucherinv["DN_invNo"] = Convert.ToString(dr_11["InvNo"]).ToString().Trim();
                        }
                        if (dr_11.Table.Columns.Contains("OrgInvNo"))
                        {
                            voucherinv["DN_invNo"] = Convert.ToString(dr_11["OrgInvNo"]).ToString().Trim();
                        }
                        if (dr_11.Table.Columns.Contains("InvDate"))
                        {
                            invoice_date = "";
                            dr_11["InvDate"] = checkDate(dr_11["InvDate"]?.ToString() + "");
                            invoice_date = checkDate(dr_11["InvDate"]?.ToString() + "");
                            if (invoice_date == null)
                            {
                                invoice_date = "";
                            }
                            if (invoice_date != "")
                            {
                                voucherinv["DN_invDate"] = invoice_date;
                            }
                        }
                        else if (dr_11.Table.Columns.Contains("OrgInvDate"))
                        {
                            invoice_date = "";
                            dr_11["OrgInvDate"] = checkDate(dr_11["OrgInvDate"]?.ToString() + "");
                            invoice_date = checkDate(dr_11["OrgInvDate"]?.ToString() + "");
                            if (invoice_date == null)
                            {
                                invoice_date = "";
                            }
                            if (invoice_date != "")
                            {
                                voucherinv["DN_invDate"] = invoice_date;
                            }
                        }
                    }

                    // UR_Type is copied as the original nature. EXPWP and EXPWOP, matched
                    // case-sensitively, turn it into exp with state and POS Overseas. The BillDes
                    // mapping to 01 or 02 ignores case. A blank UR_Type is reported.
                    if (dr_11.Table.Columns.Contains("UR_Type"))
                    {
                        dr_11["UR_Type"] = dr_11["UR_Type"]?.ToString() + "";
                        voucherinv["DN_OrgInvNature"] = dr_11["UR_Type"].ToString().Trim();
                        if (dr_11["UR_Type"].ToString().Trim() == "EXPWP" || dr_11["UR_Type"].ToString().Trim() == "EXPWOP")
                        {
                            voucherinv["DN_OrgInvNature"] = "exp";
                            voucherinv["STATENAME"] = "Overseas";
                            voucherinv["Pos"] = "Overseas";
                        }
                        if (dr_11["UR_Type"].ToString().Trim().ToLower() == "EXPWP".ToLower())
                        {
                            voucherinv["BillDes"] = "01";
                        }
                        else if (dr_11["UR_Type"].ToString().Trim().ToLower() == "EXPWOP".ToLower())
                        {
                            voucherinv["BillDes"] = "02";
                        }
                        if (dr_11["UR_Type"].ToString().Trim() == "")
                        {
                            inserterror(str_vouchertypename, "Please enter UR Type in CDNUR sheet.  Note No.=" + voucher_number, "UR Type", i + appendoRowInVoucher, dr_11);
                        }
                    }
                    // Notes store their mapped type. For inward rows in the standard template, the
                    // type is swapped, so an inward Credit Note row is stored as Debit Note and
                    // the reverse. An unmatched type gives an empty name.
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        voucherinv["VOUCHERTYPENAME"] = note_vouchertypename;
                        voucherinv["VOUCHERTYPENAME_ORG"] = note_vouchertypename;
                        if (!softTemp && SupplyType == "in")
                        {
                            string voucherTypeName = "";
                            if (note_vouchertypename == "Credit Note")
                            {
                                voucherTypeName = "Debit Note";
                            }
                            if (note_vouchertypename == "Debit Note")
                            {
                                voucherTypeName = "Credit Note";
                            }
                            voucherinv["VOUCHERTYPENAME"] = voucherTypeName;
                            voucherinv["VOUCHERTYPENAME_ORG"] = voucherTypeName;
                        }

                    }
                    else
                    {
                        voucherinv["VOUCHERTYPENAME"] = VOUCHERTYPENAME;
                        voucherinv["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                    }


                    // The number is also the reference. VOUCHERNUMBER_ORG keeps oldInum when that
                    // cell is non-empty and the current number otherwise.
                    voucherinv["VOUCHERNUMBER"] = voucher_number;
                    voucherinv["REFERENCE"] = voucher_number;
                    if (dr_11.Table.Columns.Contains("oldInum"))
                    {
                        dr_11["oldInum"] = dr_11["oldInum"]?.ToString() + "";
                        if (dr_11["oldInum"].ToString() != "")
                        {
                            voucherinv["VOUCHERNUMBER_ORG"] = dr_11["oldInum"].ToString().Trim();
                        }
                        else
                        {
                            voucherinv["VOUCHERNUMBER_ORG"] = voucher_number;
                        }
                    }
                    else
                    {
                        voucherinv["VOUCHERNUMBER_ORG"] = voucher_number;
                    }
                    // Party name is recname with single quotes doubled and double quotes removed,
                    // or a fixed bulk name for b2cs. In the standard template without recname, an
                    // unregistered party gets the sheet type as its name and a registered one an
                    // empty name.
                    if (dr_11.Table.Columns.Contains("recname"))
                    {
                        voucherinv["PARTYLEDGERNAME"] = dr_11["recname"].ToString().Trim().Replace("'", "''").Replace("\"", "");
                    }
                    else if (tbltype == "b2cs")
                    {
                        voucherinv["PARTYLEDGERNAME"] = "Small Customer Bulk Entry";
                    }
                    else if (!softTemp)
                    {
                        voucherinv["PARTYLEDGERNAME"] = partytaxno == "" ? tbltype : "";
                    }

                    voucherinv["BASICBUYERSSALESTAXNO"] = partytaxno;
                    // Exempt sheets always use the fixed bulk party name and drop GSTIN and tax
                    // number, even when a placeholder GSTIN was built above.
                    if (tbltype == "exemp" || tbltype == "exempcmp")
                    {
                        voucherinv["PARTYLEDGERNAME"] = "Non Taxable Bulk Entry";
                        voucherinv["GSTIN"] = "";
                        voucherinv["BASICBUYERSSALESTAXNO"] = "";
                    }
                    // VAL starts as the row's invoice value. Later rows of the same voucher may
                    // add to the stored header's VAL in merge, Amazon or note modes.
                    if (dr_11.Table.Columns.Contains("InvValue"))
                    {
                        voucherinv["VAL"] = checkDec(dr_11["InvValue"].ToString());
                    }
                    // Reverse charge is normalised: Yes or No in any case become Y or N, and blank
                    // becomes N. When Period is over 13, a blank cell becomes Y for b2b and N for
                    // other sheets. Other text such as y passes through unchanged.
                    if (dr_11.Table.Columns.Contains("IndRevCharge"))
                    {
                        dr_11["IndRevCharge"] = dr_11["IndRevCharge"]?.ToString() + "";
                        voucherinv["IndRevCharge"] = dr_11["IndRevCharge"].ToString().Trim();
                        if (Convert.ToInt16(Period) > 13 && dr_11["IndRevCharge"].ToString() == "")
                        {
                            if (tbltype == "b2b")
                            {
                                voucherinv["IndRevCharge"] = "Y";
                            }
                            else
                            {
                                voucherinv["IndRevCharge"] = "N";
                            }
                        }
                        if (voucherinv["IndRevCharge"].ToString().ToLower() == "Yes".ToLower())
                        {
                            voucherinv["IndRevCharge"] = "Y";
                        }
                        if (voucherinv["IndRevCharge"].ToString().ToLower() == "No".ToLower())
                        {
                            voucherinv["IndRevCharge"] = "N";
                        }
                        if (voucherinv["IndRevCharge"].ToString() == "")
                        {
                            voucherinv["IndRevCharge"] = "N";
                        }
                    }
                    // Import sheets are always marked reverse charge, overriding the column above.
                    if (tbltype == "imps" || tbltype == "impg")
                    {
                        voucherinv["IndRevCharge"] = "Y";
                    }
                    // A non-empty e-commerce GSTIN sets PARTYTYPE to Regular here; a Reccat column
                    // below can still replace it.
                    if (dr_11.Table.Columns.Contains("GSTINecom"))
                    {
                        dr_11["GSTINecom"] = dr_11["GSTINecom"]?.ToString() + "";
                        voucherinv["GSTINecom"] = dr_11["GSTINecom"].ToString().Trim();
                        if (dr_11["GSTINecom"].ToString().Length > 0)
                        {
                            voucherinv["PARTYTYPE"] = "Regular";
                        }
                    }
                    // Operator name and merchant id are only copied when within 150 and 50
                    // characters; longer values are left out without an error.
                    if (dr_11.Table.Columns.Contains("NameOfecom"))
                    {
                        dr_11["NameOfecom"] = dr_11["NameOfecom"]?.ToString() + "";
                        if (dr_11["NameOfecom"].ToString().Length <= 150)
                        {
                            voucherinv["PERSISTEDVIEW"] = dr_11["NameOfecom"].ToString().Trim();
                        }
                    }
                    if (dr_11.Table.Columns.Contains("MerchantId"))
                    {
                        dr_11["MerchantId"] = dr_11["MerchantId"]?.ToString() + "";
                        if (dr_11["MerchantId"].ToString().Length <= 50)
                        {
                            voucherinv["MerchantId"] = dr_11["MerchantId"].ToString().Trim();
                        }
                    }
                    // Section9_5 becomes 1 only for Yes in any case; No, blank or any other text
                    // all end as 0.
                    if (dr_11.Table.Columns.Contains("Section9_5"))
                    {
                        if (dr_11["Section9_5"].ToString().ToLower() == "Yes".ToLower())
                        {
                            voucherinv["Section9_5"] = "1";
                        }
                        if (dr_11["Section9_5"].ToString().ToLower() == "No".ToLower())
                        {
                            voucherinv["Section9_5"] = "0";
                        }
                        if (voucherinv["Section9_5"].ToString() == "")
                        {
                            voucherinv["Section9_5"] = "0";
                        }
                    }
                    // A reason containing a hyphen is treated as already coded and copied as is.
                    // Known reason texts, compared case-insensitively, get their numbered form,
                    // and any other non-empty text becomes 07-Others.
                    if (dr_11.Table.Columns.Contains("ReasonNote"))
                    {
                        dr_11["ReasonNote"] = dr_11["ReasonNote"]?.ToString() + "";
                        if (dr_11["ReasonNote"].ToString() != "")
                        {
                            if (dr_11["ReasonNote"].ToString().Contains("-"))
                            {
                                voucherinv["rsn"] = dr_11["ReasonNote"].ToString().Trim();
                            }
                            else if (dr_11["ReasonNote"].ToString().Trim().ToLower() == "Sales Return".Trim().ToLower())
                            {
                                voucherinv["rsn"] = "01-Sales Return";
                            }
                            else if (dr_11["ReasonNote"].ToString().Trim().ToLower() == "Post Sale Discount".Trim().ToLower())
                            {
                                voucherinv["rsn"] = "02-Post Sale Discount";
                            }
                            else if (dr_11["ReasonNote"].ToString().Trim().ToLower() == "Deficiency in services".Trim().ToLower())
                            {
                                voucherinv["rsn"] = "03-Deficiency in services";
                            }
                            else if (dr_11["ReasonNote"].ToString().Trim().ToLower() == "Correction in Invoice".Trim().ToLower())
                            {
                                voucherinv["rsn"] = "04-Correction in Invoice";
                            }
                            else if (dr_11["ReasonNote"].ToString().Trim().ToLower() == "Change in POS".Trim().ToLower())
                            {
                                voucherinv["rsn"] = "05-Change in POS";
                            }
                            else if (dr_11["ReasonNote"].ToString().Trim().ToLower() == "Finalization of Provisional assessment".Trim().ToLower())
                            {
                                voucherinv["rsn"] = "06-Finalization of Provisional assessment";
                            }
                            else if (dr_11["ReasonNote"].ToString().Trim().ToLower() == "Others".Trim().ToLower())
                            {
                                voucherinv["rsn"] = "07-Others";
                            }
                            else
                            {
                                voucherinv["rsn"] = "07-Others";
                            }

                        }
                    }
                    if (dr_11.Table.Columns.Contains("PreGST"))
                    {
                        voucherinv["PreGST"] = dr_11["PreGST"]?.ToString() + "";
                    }
                    // Reccat maps to a party type. The checks run in order, so text containing
                    // deemed is taken as EOU before sez is tested, and unmatched text is kept as
                    // written for the normalisation below.
                    if (dr_11.Table.Columns.Contains("Reccat"))
                    {
                        voucherinv["PARTYTYPE"] = dr_11["Reccat"].ToString().Trim();
                        if (dr_11["Reccat"].ToString().Trim().ToLower().Contains("deemed"))
                        {
                            voucherinv["PARTYTYPE"] = "EOU";
                        }
                        else if (dr_11["Reccat"].ToString().Trim().ToLower().Contains("sez"))
                        {
                            voucherinv["PARTYTYPE"] = "SEZ";
                            // In the standard template, only the exact text "SEZ supplies with
                            // payment" gives BillDes 01; any other SEZ category gives 02. The soft
                            // template reads a BillDes column instead and reports anything other
                            // than With GST or Without GST.
                            if (!softTemp)
                            {
                                if (dr_11["Reccat"].ToString().Trim().ToLower() == "SEZ supplies with payment".ToLower())
                                {
                                    voucherinv["BillDes"] = "01";
                                }
                                else
                                {
                                    voucherinv["BillDes"] = "02";
                                }
                            }
                            else if (dr_11.Table.Columns.Contains("BillDes"))
                            {
                                dr_11["BillDes"] = dr_11["BillDes"]?.ToString() + "";
                                if (dr_11["BillDes"].ToString().Trim().ToLower() == "With GST".ToLower())
                                {
                                    voucherinv["BillDes"] = "01";
                                }
                                else if (dr_11["BillDes"].ToString().Trim().ToLower() == "Without GST".ToLower())
                                {
                                    voucherinv["BillDes"] = "02";
                                }
                                else
                                {
                                    voucherinv["BillDes"] = "";
                                    inserterror(str_vouchertypename, "Enter Export Type", "Export Type", i + appendoRowInVoucher, dr_11);
                                }
                            }
                        }
                        else if (dr_11["Reccat"].ToString().Trim().ToLower().Contains("composition"))
                        {
                            voucherinv["PARTYTYPE"] = "Composition";
                        }
                        else if (dr_11["Reccat"].ToString().Trim().ToLower().Contains("regular"))
                        {
                            voucherinv["PARTYTYPE"] = "Regular";
                        }
                        else if (dr_11["Reccat"].ToString().Trim().ToLower().Contains("Sale from Bonded WH".ToLower()))
                        {
                            voucherinv["PARTYTYPE"] = "Regular";
                        }
                    }
                    // impg rows marked "Received from SEZ" become SEZ without reverse charge.
                    // BillDes is 01 when IGST is positive, or when IGST is zero and cess is
                    // positive; otherwise it is 02. Unparseable amounts count as zero.
                    if (tbltype == "impg")
                    {
                        if (dr_11.Table.Columns.Contains("blnk") && dr_11["blnk"].ToString().Trim() == "Received from SEZ")
                        {
                            voucherinv["PARTYTYPE"] = "SEZ";
                            voucherinv["IndRevCharge"] = "N";
                            decimal igstval = 0;
                            decimal.TryParse(dr_11["IGST_amt"].ToString(), out igstval);
                            if (igstval == 0)
                            {
                                decimal.TryParse(dr_11["Cess_Amt"].ToString(), out igstval);
                            }
                            if (igstval > 0)
                            {
                                voucherinv["BillDes"] = "01";
                            }
                            else
                            {
                                voucherinv["BillDes"] = "02";
                            }
                        }
                    }
                    // PARTYTYPE is filled in steps. exempcmp forces Composition. An empty value
                    // for cdnr, or for standard-template rows that have a GSTIN column, is looked
                    // up with getPartyCategory, which also gets tblvoucher. Anything still empty
                    // becomes Regular.
                    voucherinv["PARTYTYPE"] = voucherinv["PARTYTYPE"]?.ToString() + "";
                    if (tbltype == "exempcmp")
                    {
                        voucherinv["PARTYTYPE"] = "Composition";
                    }
                    if (voucherinv["PARTYTYPE"].ToString().Length == 0 && tbltype == "cdnr")
                    {
                        voucherinv["PARTYTYPE"] = getPartyCategory(dr_11["GSTIN"].ToString().Trim(), codeNo, year, tblvoucher);
                    }
                    if (voucherinv["PARTYTYPE"].ToString().Length == 0 && !softTemp && dr_11.Table.Columns.Contains("GSTIN"))
                    {
                        voucherinv["PARTYTYPE"] = getPartyCategory(dr_11["GSTIN"].ToString().Trim(), codeNo, year, tblvoucher);
                    }
                    if (voucherinv["PARTYTYPE"].ToString().Length == 0)
                    {
                        voucherinv["PARTYTYPE"] = "Regular";
                    }
                    // Export rows carry port, bill number and date. In the outward standard
                    // template, ExpType WPAY in any case gives BillDes 01 and everything else 02.
                    // The soft template maps With GST or Without GST and leaves other text empty,
                    // without an error here.
                    if (dr_11.Table.Columns.Contains("PortCode"))
                    {
                        voucherinv["PortCode"] = dr_11["PortCode"].ToString();
                        if (SupplyType == "out")
                        {
                            if (!softTemp)
                            {
                                if (dr_11["ExpType"].ToString().Trim().ToLower() == "WPAY".ToLower())
                                {
                                    voucherinv["BillDes"] = "01";
                                }
                                else
                                {
                                    voucherinv["BillDes"] = "02";
                                }
                            }
                            else if (dr_11.Table.Columns.Contains("BillDes"))
                            {
                                dr_11["BillDes"] = dr_11["BillDes"]?.ToString() + "";
                                if (dr_11["BillDes"].ToString().Trim().ToLower() == "With GST".ToLower())
                                {
                                    voucherinv["BillDes"] = "01";
                                }
                                else if (dr_11["BillDes"].ToString().Trim().ToLower() == "Without GST".ToLower())
                                {
                                    voucherinv["BillDes"] = "02";
                                }
                                else
                                {
                                    voucherinv["BillDes"] = "";
                                }
                            }
                        }

                        // Bill number comes from shpbillno in the standard template and BillNo in
                        // the soft one. The date from shpdate or BillDate is set only when
                        // checkDate yields non-empty text.
                        if (!softTemp)
                        {
                            voucherinv["BillNo"] = dr_11["shpbillno"].ToString();
                        }
                        if (softTemp)
                        {
                            voucherinv["BillNo"] = dr_11["BillNo"].ToString();
                        }
                        string sDate = "";
                        if (!softTemp)
                        {
                            dr_11["shpdate"] = dr_11["shpdate"]?.ToString() + "";
                            sDate = checkDate(dr_11["shpdate"].ToString());
                        }
                        else
                        {
                            dr_11["BillDate"] = dr_11["BillDate"]?.ToString() + "";
                            sDate = checkDate(dr_11["BillDate"].ToString());
                        }
                        if (sDate == null)
                        {
                            sDate = "";
                        }
                        if (sDate != "")
                        {
                            voucherinv["BillDate"] = sDate;
                        }
                    }

                    // For inward rows these two Reccat texts set BillDes last, overriding any
                    // value chosen by the branches above.
                    if (SupplyType == "in" && dr_11.Table.Columns.Contains("Reccat"))
                    {
                        if (dr_11["Reccat"].ToString().ToLower().Contains("SEZ supplies with payment".ToLower()))
                        {
                            voucherinv["BillDes"] = "01";
                        }
                        if (dr_11["Reccat"].ToString().ToLower().Contains("SEZ supplies without payment".ToLower()))
                        {
                            voucherinv["BillDes"] = "02";
                        }
                    }
                    voucherinv["BillNo"] = voucherinv["BillNo"]?.ToString() + "";
                    // check_voucherValidations receives the Amazon rowindex or the counter i as
                    // the row position. It runs before PARTYTYPE is reduced to short codes, so it
                    // sees the full category text.
                    if (isAmazonEcom)
                    {
                        check_voucherValidations(tbltype, str_vouchertypename, year, Period, partygstin, Convert.ToInt64(dr_11["rowindex"].ToString()), dr_11, voucherinv, SupplyType, onlyImpb2cs, softTemp);
                    }
                    else
                    {
                        check_voucherValidations(tbltype, str_vouchertypename, year, Period, partygstin, i, dr_11, voucherinv, SupplyType, onlyImpb2cs, softTemp);
                    }
                    // Full category names become short codes, matched case-insensitively. Any text
                    // that matches none of them ends as Regular, so every new header leaves this
                    // chain with one of the listed values.
                    if (voucherinv["PARTYTYPE"].ToString().ToUpper() == "Casual Taxable Person".ToUpper())
                    {
                        voucherinv["PARTYTYPE"] = "CTP";
                    }
                    else if (voucherinv["PARTYTYPE"].ToString().ToUpper() == "Input Service Distributor (ISD)".ToUpper())
                    {
                        voucherinv["PARTYTYPE"] = "ISD";
                    }
                    else if (voucherinv["PARTYTYPE"].ToString().ToUpper() == "Tax Collector".ToUpper())
                    {
                        voucherinv["PARTYTYPE"] = "TC";
                    }
                    else if (voucherinv["PARTYTYPE"].ToString().ToUpper() == "Tax Deductor".ToUpper())
                    {
                        voucherinv["PARTYTYPE"] = "TD";
                    }
                    else if (voucherinv["PARTYTYPE"].ToString().ToUpper() == "Consulate or Embassy of Foreign Country".ToUpper())
                    {
                        voucherinv["PARTYTYPE"] = "CEFC";
                    }
                    else if (voucherinv["PARTYTYPE"].ToString().ToLower().Contains("sez"))
                    {
                        voucherinv["PARTYTYPE"] = "SEZ";
                    }
                    else if (voucherinv["PARTYTYPE"].ToString().ToLower() == "United Nation Body".ToLower())
                    {
                        voucherinv["PARTYTYPE"] = "UNB";
                    }
                    else if (voucherinv["PARTYTYPE"].ToString().ToLower().Contains("regular"))
                    {
                        voucherinv["PARTYTYPE"] = "Regular";
                    }
                    else if (voucherinv["PARTYTYPE"].ToString().ToLower().Contains("composition"))
                    {
                        voucherinv["PARTYTYPE"] = "Composition";
                    }
                    else if (voucherinv["PARTYTYPE"].ToString().ToLower().Contains("eou") || voucherinv["PARTYTYPE"].ToString().ToLower().Contains("deemed"))
                    {
                        voucherinv["PARTYTYPE"] = "EOU";
                    }
                    else
                    {
                        voucherinv["PARTYTYPE"] = "Regular";
                    }

                    // Exempt sheets replace that code with Registered or Unregistered, depending
                    // on whether a placeholder GSTIN was built for the row.
                    if (tbltype == "exemp" || tbltype == "exempcmp")
                    {
                        if (partytaxno == "")
                        {
                            voucherinv["PARTYTYPE"] = "Unregistered";
                        }
                        if (partytaxno != "")
                        {
                            voucherinv["PARTYTYPE"] = "Registered";
                        }
                    }

                    // Trims every non-empty value of the new header.
                    foreach (DataColumn dc in tblvoucher.Columns)
                    {
                        if (voucherinv[dc.ColumnName].ToString() != "")
                        {
                            voucherinv[dc.ColumnName] = voucherinv[dc.ColumnName]?.ToString() + "";
                            voucherinv[dc.ColumnName] = voucherinv[dc.ColumnName].ToString().Trim();
                        }
                    }


                }
                else
                {
                    // Key already seen, so the row joins the existing voucher id. Only CRDRNOTE,
                    // Amazon and chkmerge modes load the stored header into voucherinv. Otherwise
                    // voucherinv stays the fresh row created for this iteration, and that row is
                    // never added.
                    if (tblvoucher != null)
                        dv_vch = tblvoucher.DefaultView;
                    // The ContainsKey check above guarantees the key is present.
                    dic_voucher.TryGetValue(strwhere, out lon_voucher_id);
                    if (str_vouchertypename == "CRDRNOTE")
                    {
                        // Filters the shared tblvoucher view to the stored header so later steps
                        // in this iteration edit the committed row directly.
                        dv_vch.RowFilter = "VOUCHER_id = " + lon_voucher_id.ToString();
                        if (dv_vch.Count > 0)
                        {
                            voucherinv = dv_vch[0].Row;
                        }
                    }

                    // For Amazon input, the row's invoice value is added to the stored VAL only
                    // when the two differ. A stored 500 with a row of 500 stays 500; a stored 500
                    // with a row of 300 becomes 800.
                    if (isAmazonEcom)
                    {

                        dv_vch.RowFilter = "VOUCHER_id = " + lon_voucher_id.ToString();
                        if (dv_vch.Count > 0)
                        {
                            voucherinv = dv_vch[0].Row;
                            if (dr_11.Table.Columns.Contains("InvValue"))
                            {
                                if (checkDec(voucherinv["VAL"].ToString()) != checkDec(dr_11["InvValue"]?.ToString() + ""))
                                {
                                    voucherinv["VAL"] = checkDec(voucherinv["VAL"].ToString()) + checkDec(dr_11["InvValue"]?.ToString() + "");
                                }
                            }
                        }
                    }
                    else
                    {
                        // With chkmerge, every further row adds its invoice value; three rows of
                        // 100 give a stored VAL of 300.
                        if (chkmerge)
                        {
                            dv_vch.RowFilter = "VOUCHER_id = " + lon_voucher_id.ToString();

                            if (dv_vch.Count > 0)
                            {
                                voucherinv = dv_vch[0].Row;
                                if (dr_11.Table.Columns.Contains("InvValue"))
                                {
                                    voucherinv["VAL"] = checkDec(voucherinv["VAL"].ToString()) + checkDec(dr_11["InvValue"]?.ToString() + "");
                                }
                            }

                        }
                    }
                }
                String lgrname = "";
                string[] strRateVal;
                // First row for a voucher id builds its party ledger line. Later rows compare
                // their values with what dic_ledger recorded for that id.
                if (!dic_ledger.ContainsKey(lon_voucher_id))
                {
                    voucherledger["Client_Id"] = codeNo;
                    voucherledger["FinYear"] = year;
                    voucherledger["Period"] = Period;
                    voucherledger["VOUCHER_id"] = lon_voucher_id.ToString();
                    voucherledger["BranchId"] = _BranchId.ToString();
                    // The ledger amount is the invoice value. Exempt sheets recompute it below
                    // from their own columns.
                    if (dr_11.Table.Columns.Contains("InvValue"))
                    {
                        voucherledger["AMOUNT"] = checkDec(dr_11["InvValue"]?.ToString() + "");
                    }
                    // DataColumnCollection name lookups ignore case, so RecName here and recname
                    // earlier reach the same column.
                    if (dr_11.Table.Columns.Contains("RecName"))
                    {
                        voucherledger["LEDGERNAME"] = dr_11["RecName"].ToString().Trim().Replace("'", "''").Replace("\"", "");
                    }
                    else if (tbltype == "b2cs")
                    {
                        voucherledger["LEDGERNAME"] = "Small Customer Bulk Entry";
                    }
                    else
                    {
                        // Without a name column, the ledger falls back to the GSTIN, or to the
                        // sheet type when there is no GSTIN.
                        voucherledger["LEDGERNAME"] = partytaxno == "" ? tbltype : partytaxno;
                    }

                    // GSTCLASS stores the cleaned party GSTIN and is the second part of the
                    // dic_ledger text.
                    voucherledger["GSTCLASS"] = partytaxno;
                    if (tbltype == "exemp" || tbltype == "exempcmp")
                    {
                        voucherledger["LEDGERNAME"] = "Non Taxable Bulk Entry";
                        voucherledger["GSTCLASS"] = "";
                    }

                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        voucherledger["VOUCHERTYPENAME"] = note_vouchertypename;
                        voucherledger["VOUCHERTYPENAME_ORG"] = note_vouchertypename;
                    }
                    else
                    {
                        voucherledger["VOUCHERTYPENAME"] = VOUCHERTYPENAME;
                        voucherledger["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                    }

                    // Note ledgers go to Sundry Creditors for a stored Debit Note and Sundry
                    // Debtors otherwise. That includes an inward Credit Note row, because the
                    // voucher's type was swapped above but this ledger's type is not.
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        voucherledger["LEDGERGROUPNAME"] = voucherledger["VOUCHERTYPENAME"].ToString() == "Debit Note" ? "Sundry Creditors" : "Sundry Debtors";
                    }
                    else
                    {
                        voucherledger["LEDGERGROUPNAME"] = SupplyType == "out" ? "Sales Accounts" : "Purchase Account";
                    }
                    voucherledger["LEDSTATENAME"] = strSposState[1].ToString();

                    voucherledger["VOUCHERNUMBER"] = voucher_number;
                    voucherledger["LIST_Id"] = "1";
                    // exemp ledger amount is nilrate plus exmpt plus nongst, with unparseable
                    // cells counted as 0. For example, 100, blank and 25.5 give 125.50. These
                    // three columns must exist.
                    if (tbltype == "exemp")
                    {
                        decimal dcnilAmt, dcnilTotal;
                        dcnilTotal = 0;
                        dcnilAmt = 0;
                        decimal.TryParse(dr_11["nilrate"]?.ToString() + "", out dcnilAmt);
                        dcnilTotal = dcnilTotal + dcnilAmt;

                        dcnilAmt = 0;
                        decimal.TryParse(dr_11["exmpt"]?.ToString() + "", out dcnilAmt);
                        dcnilTotal = dcnilTotal + dcnilAmt;

                        dcnilAmt = 0;
                        decimal.TryParse(dr_11["nongst"]?.ToString() + "", out dcnilAmt);
                        dcnilTotal = dcnilTotal + dcnilAmt;
                        voucherledger["AMOUNT"] = dcnilTotal.ToString("0.00");
                    }
                    // exempcmp ledger amount is the cmptaxable value, or 0.00 when that column is
                    // missing.
                    if (tbltype == "exempcmp")
                    {
                        decimal dcnilTotal;
                        dcnilTotal = 0;
                        decimal dcTaxableAmt = 0;
                        if (dr_11.Table.Columns.Contains("cmptaxable"))
                        {
                            dcTaxableAmt = 0;
                            decimal.TryParse(dr_11["cmptaxable"]?.ToString() + "", out dcTaxableAmt);
                            dcnilTotal = dcnilTotal + dcTaxableAmt;
                        }

                        voucherledger["AMOUNT"] = dcnilTotal.ToString("0.00");
                    }
                    // Trims every non-empty value of the new ledger row.
                    foreach (DataColumn dc in tblledger.Columns)
                    {
                        if (voucherledger[dc.ColumnName].ToString() != "")
                        {
                            voucherledger[dc.ColumnName] = voucherledger[dc.ColumnName]?.ToString() + "";
                            voucherledger[dc.ColumnName] = voucherledger[dc.ColumnName].ToString().Trim();
                        }
                    }
                }
                else
                {
                    lgrname = "";
                    dic_ledger.TryGetValue(lon_voucher_id, out lgrname);
                    strRateVal = null;
                    // Index 0 is the first row's amount, 1 its GSTIN and 2 its ledger name, as
                    // stored when the voucher was committed.
                    strRateVal = lgrname.Split(new char[] { '~' });
                    if (dr_11.Table.Columns.Contains("InvValue"))
                    {
                        // Outward and not Amazon: a different invoice value under the same number
                        // is reported. With a NoteNo or InvNo column, unless chkmerge, the report
                        // goes to every matching source row whose date differs from voucherinv's
                        // date, using its table index plus 5 as the position.
                        if (SupplyType == "out")
                        {
                            if (!isAmazonEcom)
                            {
                                if (checkDec(strRateVal[0].ToString()).ToString() != checkDec(dr_11["InvValue"]?.ToString() + "").ToString())
                                {
                                    if (dr_11.Table.Columns.Contains("NoteNo"))
                                    {
                                        // The filter converts null cells to empty text so a number
                                        // column or an empty cell can be compared as a string.
                                        dv_11.RowFilter = "convert(isnull(noteno,''),'System.String') = '" + voucher_number + "'";
                                        if (!chkmerge)
                                        {
                                            for (int j = 0; j < dv_11.Count; j++)
                                            {
                                                if (checkDate(dv_11[j]["Notedate"].ToString()) != checkDate(voucherinv["DATE"].ToString()))
                                                {
                                                    int k = tbl1b2b.Rows.IndexOf(dv_11[j].Row);
                                                    inserterror(str_vouchertypename, "Different Note value entered in same Note no.=" + voucher_number, "Note value", k + 5, dv_11[j].Row);
                                                }
                                            }
                                        }
                                    }
                                    else if (dr_11.Table.Columns.Contains("InvNo"))
                                    {
                                        dv_11.RowFilter = "convert(isnull(InvNo,''),'System.String')='" + voucher_number + "'";
                                        if (!chkmerge)
                                        {
                                            for (int j = 0; j < dv_11.Count; j++)
                                            {
                                                if (checkDate(dv_11[j]["invdate"].ToString()) != checkDate(voucherinv["DATE"].ToString()))
                                                {
                                                    int p = 0;
                                                    if (!isAmazonEcom)
                                                    {
                                                        p = tbl1b2b.Rows.IndexOf(dv_11[j].Row);
                                                        inserterror(str_vouchertypename, "Different invoice value entered in same invoice no.=" + voucher_number, "invoice value", p + 5, dv_11[j].Row);
                                                    }
                                                    else
                                                    {
                                                        p = Convert.ToInt32(dv_11[j]["RowIndex"].ToString());
                                                        inserterror(str_vouchertypename, "Different invoice value entered in same invoice no.=" + voucher_number, "invoice value", p + 1, dv_11[j].Row);
                                                    }

                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        inserterror(str_vouchertypename, "Different invoice value entered in same invoice no.=" + voucher_number, "invoice value", i + appendoRowInVoucher, dr_11);
                                    }
                                    // Outside chkmerge, the tables and number are passed to
                                    // removeoneinvlidenteries after a value mismatch.
                                    if (!isAmazonEcom && !chkmerge)
                                    {
                                        removeoneinvlidenteries(tblvoucher, tblledger, tblinventory, str_vouchertypename, voucher_number);
                                    }
                                }
                                // An outward number repeated with a different GSTIN is reported;
                                // the stored and row values are compared ignoring case. The tables
                                // are then also passed to removeoneinvlidenteries.
                                if (dr_11.Table.Columns.Contains("GSTIN"))
                                {
                                    if (strRateVal[1].ToString().Trim().ToLower() != dr_11["GSTIN"].ToString().Trim().ToLower())
                                    {
                                        inserterror(str_vouchertypename, "Same invoice no. in different  GSTIN is entered. invoice no.=" + voucher_number, "invoice", i + appendoRowInVoucher, dr_11);
                                        if (!isAmazonEcom)
                                        {
                                            removeoneinvlidenteries(tblvoucher, tblledger, tblinventory, str_vouchertypename, voucher_number);
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Inward rows with a GSTIN only compare values when the stored GSTIN
                            // matches exactly. A mismatch is reported on every source row with
                            // this number and GSTIN, unless chkmerge is set.
                            if (dr_11.Table.Columns.Contains("GSTIN") && dr_11["GSTIN"].ToString().Trim() != "")
                            {
                                if (checkDec(strRateVal[0].ToString()).ToString() != checkDec(dr_11["InvValue"]?.ToString() + "").ToString())
                                {
                                    if (strRateVal[1].ToString() == dr_11["GSTIN"]?.ToString() + "")
                                    {
                                        if (dr_11.Table.Columns.Contains("NoteNo"))
                                        {
                                            dv_11.RowFilter = "convert(isnull(noteno,''),'System.String')='" + voucher_number + "' and GSTIN='" + dr_11["GSTIN"].ToString().Trim() + "'";
                                        }
                                        else
                                        {
                                            dv_11.RowFilter = "convert(isnull(InvNo,''),'System.String')='" + voucher_number + "' and GSTIN='" + dr_11["GSTIN"].ToString().Trim() + "'";
                                        }
                                        if (!chkmerge && !isAmazonEcom)
                                        {
                                            for (int j = 0; j < dv_11.Count; j++)
                                            {
                                                int k = tbl1b2b.Rows.IndexOf(dv_11[j].Row);
                                                if (dr_11.Table.Columns.Contains("NoteNo"))
                                                {
                                                    inserterror(str_vouchertypename, "Different Note value entered in same note no.=" + voucher_number, "Note value", k + 5, dv_11[j].Row);
                                                }
                                                else
                                                {
                                                    inserterror(str_vouchertypename, "Different invoice value entered in same invoice no.=" + voucher_number, "invoice value", k + 5, dv_11[j].Row);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Inward rows without a GSTIN compare by RecName instead,
                                // reporting every source row with this invoice number and party
                                // name when the values differ.
                                if (dr_11.Table.Columns.Contains("RecName"))
                                {
                                    if (checkDec(strRateVal[0].ToString()).ToString() != checkDec(dr_11["InvValue"]?.ToString() + "").ToString())
                                    {
                                        if (strRateVal[2].ToString() == dr_11["RecName"]?.ToString() + "")
                                        {
                                            dv_11.RowFilter = "convert(isnull(InvNo,''),'System.String')='" + voucher_number + "' and RecName='" + dr_11["RecName"].ToString().Trim() + "'";
                                            if (!chkmerge && !isAmazonEcom)
                                            {
                                                for (int j = 0; j < dv_11.Count; j++)
                                                {
                                                    int k = tbl1b2b.Rows.IndexOf(dv_11[j].Row);
                                                    inserterror(str_vouchertypename, "Different invoice value entered in same invoice no.=" + voucher_number, "invoice value", k + 5, dv_11[j].Row);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Item line defaults to goods. The three branches below build item lines
                // differently for exemp, exempcmp and every other sheet.
                itemDetail_row["GoodOrService"] = "G";
                // exemp rows add up to three item lines here, one each for a non-zero nilrate,
                // exmpt and nongst, and skip the common add at the end. Math.Abs lets negative
                // amounts through, and nothing is added once an error was raised for the row.
                if (tbltype == "exemp" && !isErrorExists)
                {
                    TotalAmt = 0;
                    ldlrate = 0;
                    Totaligstamt = 0;
                    Totalcgstamt = 0;
                    Totalsgstamt = 0;
                    ldlcgstamt = 0;
                    ldlsgstamt = 0;
                    Totalonetimeamount = 0;
                    ldlamt = 0;
                    decimal.TryParse(dr_11["nilrate"]?.ToString() + "", out ldlamt);
                    if (Math.Abs(ldlamt) > 0)
                    {
                        itemDetail_row["Client_Id"] = codeNo;
                        itemDetail_row["FinYear"] = year;
                        itemDetail_row["Period"] = Period;
                        itemDetail_row["Voucher_Id"] = lon_voucher_id.ToString();
                        itemDetail_row["BranchId"] = _BranchId.ToString();
                        itemDetail_row["Amount"] = ldlamt.ToString("0.00");
                        itemDetail_row["txtype"] = "Nil Rated";
                        itemDetail_row["ItemName"] = "Others";
                        itemDetail_row["VoucherTypeName"] = VOUCHERTYPENAME;
                        itemDetail_row["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                        tblinventory.Rows.Add(itemDetail_row);
                        // A fresh row is prepared after each add so the next category does not
                        // overwrite the row just added.
                        itemDetail_row = tblinventory.NewRow();
                        itemDetail_row["GoodOrService"] = "G";
                    }
                    ldlamt = 0;
                    decimal.TryParse(dr_11["exmpt"]?.ToString() + "", out ldlamt);
                    if (Math.Abs(ldlamt) > 0)
                    {
                        itemDetail_row["Client_Id"] = codeNo;
                        itemDetail_row["FinYear"] = year;
                        itemDetail_row["Period"] = Period;
                        itemDetail_row["Voucher_Id"] = lon_voucher_id.ToString();
                        itemDetail_row["BranchId"] = _BranchId.ToString();
                        itemDetail_row["Amount"] = ldlamt.ToString("0.00");
                        itemDetail_row["txtype"] = "Exempted";
                        itemDetail_row["ItemName"] = "Others";
                        itemDetail_row["VoucherTypeName"] = VOUCHERTYPENAME;
                        itemDetail_row["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                        tblinventory.Rows.Add(itemDetail_row);
                        itemDetail_row = tblinventory.NewRow();
                        itemDetail_row["GoodOrService"] = "G";
                    }
                    ldlamt = 0;
                    decimal.TryParse(dr_11["nongst"]?.ToString() + "", out ldlamt);
                    if (Math.Abs(ldlamt) > 0)
                    {
                        itemDetail_row["Client_Id"] = codeNo;
                        itemDetail_row["FinYear"] = year;
                        itemDetail_row["Period"] = Period;
                        itemDetail_row["Voucher_Id"] = lon_voucher_id.ToString();
                        itemDetail_row["BranchId"] = _BranchId.ToString();
                        itemDetail_row["Amount"] = ldlamt.ToString("0.00");
                        itemDetail_row["txtype"] = "Non-Gst";
                        itemDetail_row["ItemName"] = "Others";
                        itemDetail_row["VoucherTypeName"] = VOUCHERTYPENAME;
                        itemDetail_row["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                        tblinventory.Rows.Add(itemDetail_row);
                    }

                }
                else if (tbltype == "exempcmp" && !isErrorExists)
                {
                    // exempcmp adds one Nil Rated, Ineligible line for a positive cmptaxable. Zero
                    // or negative values add nothing.
                    if (dr_11.Table.Columns.Contains("cmptaxable"))
                    {
                        ldlamt = 0;
                        decimal.TryParse(dr_11["cmptaxable"]?.ToString() + "", out ldlamt);
                        if (ldlamt > 0)
                        {
                            itemDetail_row["Client_Id"] = codeNo;
                            itemDetail_row["FinYear"] = year;
                            itemDetail_row["Period"] = Period;
                            itemDetail_row["Voucher_Id"] = lon_voucher_id.ToString();
                            itemDetail_row["BranchId"] = _BranchId.ToString();
                            itemDetail_row["Amount"] = ldlamt.ToString("0.00");
                            itemDetail_row["txtype"] = "Nil Rated";
                            itemDetail_row["ItemName"] = "Others";
                            itemDetail_row["VoucherTypeName"] = VOUCHERTYPENAME;
                            itemDetail_row["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                            itemDetail_row["EligibilityType"] = "Ineligible";
                            tblinventory.Rows.Add(itemDetail_row);
                        }
                    }
                }
                else
                {
                    itemDetail_row["Client_Id"] = codeNo;
                    itemDetail_row["FinYear"] = year;
                    itemDetail_row["Period"] = Period;
                    itemDetail_row["Voucher_Id"] = lon_voucher_id.ToString();
                    itemDetail_row["BranchId"] = _BranchId.ToString();
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        itemDetail_row["VOUCHERTYPENAME"] = note_vouchertypename;
                        itemDetail_row["VOUCHERTYPENAME_ORG"] = note_vouchertypename;
                    }
                    else
                    {
                        itemDetail_row["VoucherTypeName"] = VOUCHERTYPENAME;
                        itemDetail_row["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                    }

                    if (dr_11.Table.Columns.Contains("HSNServ_Name"))
                    {
                        itemDetail_row["ItemName"] = dr_11["HSNServ_Name"]?.ToString() + "";
                    }
                    else
                    {
                        itemDetail_row["ItemName"] = "";
                    }
                    // Clears the accumulators left from the previous row before this line's values
                    // are read.
                    TotalAmt = 0;
                    ldlrate = 0;
                    Totaligstamt = 0;
                    Totalcgstamt = 0;
                    Totalsgstamt = 0;
                    ldlamt = 0;
                    ldlcgstamt = 0;
                    ldlsgstamt = 0;
                    Totalonetimeamount = 0;
                    // Soft template (not b2cs-only) reads the taxable value, the three rates and
                    // the amounts directly from the sheet. DiffValue replaces InvTaxValue when
                    // both columns exist.
                    if (softTemp && !onlyImpb2cs)
                    {
                        if (dr_11.Table.Columns.Contains("InvTaxValue"))
                        {
                            itemDetail_row["Amount"] = checkDec(dr_11["InvTaxValue"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("DiffValue"))
                        {
                            itemDetail_row["Amount"] = checkDec(dr_11["DiffValue"]?.ToString() + "");
                        }
                        TotalAmt = checkDec(itemDetail_row["Amount"]?.ToString() + "");
                        Totaligstamt = checkDec(dr_11["IGST_Rate"]?.ToString() + "");
                        Totalcgstamt = checkDec(dr_11["CGST_Rate"]?.ToString() + "");
                        Totalsgstamt = checkDec(dr_11["SGST_Rate"]?.ToString() + "");
                        Totalonetimeamount = checkDec(dr_11["Cess_Amt"]?.ToString() + "");
                        ldlamt = checkDec(dr_11["IGST_Amt"]?.ToString() + "");
                        ldlcgstamt = checkDec(dr_11["CGST_Amt"]?.ToString() + "");
                        ldlsgstamt = checkDec(dr_11["SGST_Amt"]?.ToString() + "");
                        Totalonetimeamount = checkDec(dr_11["Cess_Amt"]?.ToString() + "");
                        // When amounts are given but every rate is zero, rates are computed as
                        // amount × 100 / taxable value. IGST 180 on 1000 gives 18, and a CGST
                        // amount of 45 on 1000 sets both CGST and SGST to 4.5. This is skipped for
                        // Period 13 or when notcaltax is set.
                        if (notcaltax == 0 && Period != "13")
                        {
                            if (ldlamt + ldlcgstamt + ldlsgstamt > 0 && Totaligstamt + Totalcgstamt + Totalsgstamt == 0)
                            {
                                if (ldlamt > 0 && TotalAmt > 0)
                                {
                                    Totaligstamt = (ldlamt * 100 / TotalAmt);
                                }
                                if (ldlcgstamt > 0 && TotalAmt > 0)
                                {
                                    Totalcgstamt = (ldlcgstamt * 100 / TotalAmt);
                                    Totalsgstamt = Totalcgstamt;
                                }
                            }
                        }
                        // Without GST keeps the rates but zeroes every tax amount.
                        if (dr_11.Table.Columns.Contains("BillDes"))
                        {
                            if (dr_11["BillDes"].ToString().ToLower() == "Without GST".ToLower())
                            {
                                Totalonetimeamount = 0;
                                ldlamt = 0;
                                ldlcgstamt = 0;
                                ldlsgstamt = 0;
                            }
                        }
                        if (dr_11.Table.Columns.Contains("Qty"))
                        {
                            itemDetail_row["QuantityValue"] = checkDec(dr_11["Qty"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("Unit"))
                        {
                            dr_11["Unit"] = dr_11["Unit"]?.ToString() + "";
                            dr_11["Unit"] = dr_11["Unit"].ToString().Trim();
                        }
                        // Outside Period 13 and with automatic HSN handling on, a given Unit must
                        // resolve through GetUnitValueByText against unt_xl. An unresolved unit is
                        // reported for outward rows, and for inward rows whose eligibility is not
                        // an input service, unless _isImpHSN is set.
                        if (Period != "13")
                        {
                            if (_isNotAutoHSN == 0 && dr_11.Table.Columns.Contains("Unit"))
                            {
                                if (dr_11["Unit"].ToString().Trim() != "")
                                {
                                    string getunitVal = GetUnitValueByText(unt_xl, dr_11["Unit"]?.ToString() + "");
                                    itemDetail_row["QuantityUnit"] = getunitVal;
                                    if (getunitVal == "")
                                    {
                                        if (SupplyType == "out")
                                        {
                                            if (!_isImpHSN)
                                            {
                                                inserterror(str_vouchertypename, "Please enter correct Unit", "Unit", i + appendoRowInVoucher, dr_11);
                                            }
                                        }
                                        else
                                        {
                                            if (dr_11.Table.Columns.Contains("eligibilitytype"))
                                            {
                                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Input Services".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Inputs Service".ToLower())
                                                {
                                                    if (!_isImpHSN)
                                                    {
                                                        inserterror(str_vouchertypename, "Please enter correct Unit", "Unit", i + appendoRowInVoucher, dr_11);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty Unit is reported unless the HSN is marked S,
                                    // ishsncodevalid's second '~' part says S, _isImpHSN or
                                    // amendment mode is on, or the input is Amazon.
                                    bool chkhsn = true;
                                    if (_isImpHSN)
                                    {
                                        chkhsn = false;
                                    }
                                    dr_11["HSN"] = dr_11["HSN"]?.ToString() + "";
                                    if (dr_11["HSN"].ToString().ToUpper() == "S")
                                    {
                                        chkhsn = false;
                                    }
                                    string hsnVal = "";
                                    string key = "";
                                    if (_isNotAutoHSN == 1)
                                    {
                                        chkhsn = false;
                                    }
                                    if (chkhsn && dr_11["HSN"].ToString() != "")
                                    {
                                        // Text matched by the regexAmount pattern is removed from
                                        // the HSN before it is looked up.
                                        key = Regex.Replace(dr_11["HSN"]?.ToString() + "", regexAmount, "");
                                        if (key.Trim().Length > 0)
                                        {
                                            hsnVal = ishsncodevalid(year, key.Trim());
                                        }
                                        if (hsnVal.Length > 0)
                                        {
                                            if (hsnVal.Split(new char[] { '~' })[1].ToString().ToUpper() == "S")
                                            {
                                                chkhsn = false;
                                            }
                                        }
                                    }
                                    if (!_isAmmend)
                                    {
                                        if (chkhsn && !isAmazonEcom)
                                        {
                                            inserterror(str_vouchertypename, "Please enter Unit", "Unit", i + appendoRowInVoucher, dr_11);
                                        }
                                    }
                                }
                            }
                            // Each rate must pass isRateFound; the second argument is 1 for IGST
                            // and 0 for CGST and SGST. Period 13 runs the same three checks and
                            // only skips the unit checks above.
                            if (!isRateFound(Totaligstamt, 1))
                            {
                                inserterror(str_vouchertypename, "Please enter correct IGST Rate", "IGST Rate", i + appendoRowInVoucher, dr_11);
                            }
                            if (!isRateFound(Totalcgstamt, 0))
                            {
                                inserterror(str_vouchertypename, "Please enter correct CGST Rate", "CGST Rate", i + appendoRowInVoucher, dr_11);
                            }
                            if (!isRateFound(Totalsgstamt, 0))
                            {
                                inserterror(str_vouchertypename, "Please enter correct SGST Rate", "SGST Rate", i + appendoRowInVoucher, dr_11);
                            }
                        }
                        else
                        {
                            if (!isRateFound(Totaligstamt, 1))
                            {
                                inserterror(str_vouchertypename, "Please enter correct IGST Rate", "IGST Rate", i + appendoRowInVoucher, dr_11);
                            }
                            if (!isRateFound(Totalcgstamt, 0))
                            {
                                inserterror(str_vouchertypename, "Please enter correct CGST Rate", "CGST Rate", i + appendoRowInVoucher, dr_11);
                            }
                            if (!isRateFound(Totalsgstamt, 0))
                            {
                                inserterror(str_vouchertypename, "Please enter correct SGST Rate", "SGST Rate", i + appendoRowInVoucher, dr_11);
                            }
                        }
                        // CGST and SGST rates must be equal and cannot be combined with a positive
                        // IGST rate; for example, IGST 18 with CGST 9 and SGST 9 is reported.
                        if (Totalcgstamt != Totalsgstamt)
                        {
                            inserterror(str_vouchertypename, "Please enter same CGST and SGST Rate", "CGST,SGST Rate", i + appendoRowInVoucher, dr_11);
                        }
                        if (Totalcgstamt + Totalsgstamt > 0 && Totaligstamt > 0)
                        {
                            inserterror(str_vouchertypename, "Please enter either IGST or CGST and SGST Rate", "IGST,CGST,SGST Rate", i + appendoRowInVoucher, dr_11);
                        }
                        // Rates are stored with three decimals and amounts with two.
                        itemDetail_row["IGST_Rate"] = Totaligstamt.ToString("0.000");
                        itemDetail_row["IGST_Amt"] = ldlamt.ToString("0.00");
                        itemDetail_row["CGST_Rate"] = Totalcgstamt.ToString("0.000");
                        itemDetail_row["CGST_Amt"] = ldlcgstamt.ToString("0.00");
                        itemDetail_row["SGST_Rate"] = Totalsgstamt.ToString("0.000");
                        itemDetail_row["SGST_Amt"] = ldlsgstamt.ToString("0.00");
                        itemDetail_row["Cess_Amt"] = Totalonetimeamount.ToString("0.00");



                        // G or S in the HSN column is a goods or service flag, not a code: it sets
                        // GoodOrService and clears ItemHSN. The next step sets ItemName from
                        // HSNServ_Name in every case, so that column must exist.
                        itemDetail_row["ItemHSN"] = dr_11["HSN"]?.ToString() + "";
                        if (dr_11["HSN"].ToString().ToUpper() == "G" || dr_11["HSN"].ToString().ToUpper() == "S")
                        {
                            itemDetail_row["GoodOrService"] = dr_11["HSN"].ToString();
                            itemDetail_row["ItemName"] = "";
                            itemDetail_row["ItemHSN"] = "";
                        }

                        itemDetail_row["ItemName"] = dr_11["HSNServ_Name"].ToString();
                        string hsnMessage = "";
                        // A non-empty HSN is cleaned with regexAmount and checked with
                        // ishsncodevalid. The second '~' part of the result sets GoodOrService,
                        // and an empty result is reported as an invalid HSN.
                        if (_isNotAutoHSN == 0 && Period != "13" && itemDetail_row["ItemHSN"].ToString() != "")
                        {
                            itemDetail_row["ItemHSN"] = Regex.Replace(itemDetail_row["ItemHSN"]?.ToString() + "", regexAmount, "");
                            hsnMessage = ishsncodevalid(year, itemDetail_row["ItemHSN"].ToString());
                            if (hsnMessage.Length > 0)
                            {
                                itemDetail_row["GoodOrService"] = hsnMessage.Split(new char[] { '~' })[1];

                            }
                            else
                            {
                                inserterror(str_vouchertypename, "Please enter correct HSN. Only 4,6 and 8 digit HSN are allowed", "HSN", i + appendoRowInVoucher, dr_11);
                            }
                        }

                        // Goods, good or g become G, and services, service or s become S. Any
                        // other text is kept here and later reduced to G when longer than one
                        // character.
                        if (dr_11.Table.Columns.Contains("GoodOrService"))
                        {
                            var GoodOrService = dr_11["GoodOrService"].ToString();
                            if (GoodOrService.ToString().ToLower().Trim() == "goods".ToLower() || GoodOrService.ToString().ToLower().Trim() == "good".ToLower()
                                || GoodOrService.ToString().ToLower().Trim() == "g".ToLower())
                            {
                                GoodOrService = "G";
                            }
                            if (GoodOrService.ToString().ToLower().Trim() == "SERVICES".ToLower()
                                || GoodOrService.ToString().ToLower().Trim() == "SERVICE".ToLower() || GoodOrService.ToString().ToLower().Trim() == "s".ToLower())
                            {
                                GoodOrService = "S";
                            }
                            itemDetail_row["GoodOrService"] = GoodOrService;
                        }

                        // When _isGSTR4 is 0, the eligibility text must be one of the accepted
                        // spellings. It maps to Input, Capital (forcing goods), Input Service
                        // (forcing service) or Ineligible (also for none). Input is accepted but
                        // only Inputs is mapped, so Input leaves EligibilityType empty.
                        if (_isGSTR4 == 0)
                        {
                            if (dr_11.Table.Columns.Contains("eligibilitytype"))
                            {
                                if (dr_11["eligibilitytype"].ToString() != "" && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Input".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Inputs".ToLower()
                                && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Capital Good".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Capital Goods".ToLower()
                                && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Input Service".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Input Services".ToLower()
                                && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Ineligible".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "none".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Inputs Service".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "CAPITAL_GOOD".ToLower())
                                {
                                    inserterror(str_vouchertypename, "Please enter correct Eligibility of ITC", "Eligibility of ITC", i + appendoRowInVoucher, dr_11);
                                }
                                // A blank eligibility is only reported while Period is 13 or less.
                                if (Convert.ToInt32(Period) <= 13 && dr_11["eligibilitytype"].ToString() == "")
                                {
                                    inserterror(str_vouchertypename, "Please enter Eligibility of ITC", "Eligibility of ITC", i + appendoRowInVoucher, dr_11);
                                }
                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Inputs".ToLower())
                                {
                                    itemDetail_row["EligibilityType"] = "Input";
                                }
                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Capital Goods".ToLower() || dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Capital Good".ToLower()
                                    || dr_11["eligibilitytype"].ToString().Trim().ToLower() == "CAPITAL_GOOD".ToLower())
                                {
                                    itemDetail_row["EligibilityType"] = "Capital";
                                    itemDetail_row["GoodOrService"] = "G";
                                }
                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Input Services".ToLower() || dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Input Service".ToLower()
                                    || dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Inputs Service".ToLower())
                                {
                                    itemDetail_row["EligibilityType"] = "Input Service";
                                    itemDetail_row["GoodOrService"] = "S";
                                }
                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Ineligible".ToLower())
                                {
                                    itemDetail_row["EligibilityType"] = "Ineligible";
                                }
                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() == "none".ToLower())
                                {
                                    itemDetail_row["EligibilityType"] = "Ineligible";
                                }
                            }
                            else
                            {
                                // Without an eligibility column, inward lines default to Input,
                                // with the full tax amounts treated as available.
                                if (SupplyType == "in")
                                {
                                    itemDetail_row["EligibilityType"] = "Input";
                                    itemDetail_row["IGSTAvbl"] = ldlamt.ToString("0.00");
                                    itemDetail_row["CGSTAvbl"] = ldlcgstamt.ToString("0.00");
                                    itemDetail_row["SGSTAvbl"] = ldlsgstamt.ToString("0.00");
                                    itemDetail_row["CESSAvbl"] = Totalonetimeamount.ToString("0.00");
                                }
                            }
                        }
                        // Inward lines take the available amounts from the sheet. Available IGST
                        // with no IGST amount, or available CGST with no CGST amount, is reported
                        // through the overload that gets no source row.
                        if (SupplyType == "in")
                        {
                            if (dr_11.Table.Columns.Contains("igstavbl"))
                            {
                                itemDetail_row["IGSTAvbl"] = checkDec(dr_11["igstavbl"]?.ToString() + "").ToString("0.00");
                            }
                            if (dr_11.Table.Columns.Contains("cgstavbl"))
                            {
                                itemDetail_row["CGSTAvbl"] = checkDec(dr_11["cgstavbl"]?.ToString() + "").ToString("0.00");
                            }
                            if (dr_11.Table.Columns.Contains("sgstavbl"))
                            {
                                itemDetail_row["SGSTAvbl"] = checkDec(dr_11["sgstavbl"]?.ToString() + "").ToString("0.00");
                            }
                            if (dr_11.Table.Columns.Contains("cessavbl"))
                            {
                                itemDetail_row["CESSAvbl"] = checkDec(dr_11["cessavbl"]?.ToString() + "").ToString("0.00");
                            }
                            if (dr_11.Table.Columns.Contains("igstavbl"))
                            {
                                if (ldlamt == 0)
                                {
                                    if (checkDec(dr_11["igstavbl"]?.ToString() + "") > 0)
                                    {
                                        inserterror(str_vouchertypename, "IGST available is not allowed in case of intra state supply", "IGST available", i + appendoRowInVoucher);
                                    }
                                }
                            }
                            if (dr_11.Table.Columns.Contains("cgstavbl"))
                            {
                                if (ldlcgstamt == 0)
                                {
                                    if (checkDec(dr_11["cgstavbl"]?.ToString() + "") > 0)
                                    {
                                        inserterror(str_vouchertypename, "CGST & SGST available is not allowed in case of inter state supply", "IGST available", i + appendoRowInVoucher);
                                    }
                                }
                            }

                        }
                        else
                        {
                            itemDetail_row["IGSTAvbl"] = ldlamt.ToString("0.00");
                            itemDetail_row["CGSTAvbl"] = ldlcgstamt.ToString("0.00");
                            itemDetail_row["SGSTAvbl"] = ldlsgstamt.ToString("0.00");
                            itemDetail_row["CESSAvbl"] = Totalonetimeamount.ToString("0.00");
                        }
                        // hsnMessage now holds strSposState[0]. For inward supplies, the other
                        // state comes from the party GSTIN's first two characters or, failing
                        // that, from strSposState[2]; outward supplies use the company state_code.
                        hsnMessage = "";
                        hsnMessage = strSposState[0].ToString();
                        string companystateCode = state_code;
                        if (SupplyType == "in")
                        {
                            if (partytaxno.Length > 2)
                            {
                                companystateCode = partytaxno.ToString().Substring(0, 2);
                            }
                            else
                            {
                                companystateCode = strSposState[2].ToString();
                            }
                        }
                        // When isIGST_apply reports an interstate supply, a positive CGST rate is
                        // reported. For year 2019 or earlier the report is skipped when
                        // companystateCode is 25, when hsnMessage is 26, or for the pair 26 and
                        // 25.
                        if (isIGST_apply(companystateCode, hsnMessage, dr_11, tbltype, codeNo, year, tblvoucher))
                        {
                            if (Totalcgstamt > 0)
                            {
                                if (Convert.ToInt32(year) > 2019)
                                {
                                    inserterror(str_vouchertypename, "CGST & SGST not allowed in case of inter state supply", "CGST", i + appendoRowInVoucher);
                                }
                                else if (companystateCode != "25" && (companystateCode != "26" || hsnMessage != "25") && hsnMessage != "26")
                                {
                                    inserterror(str_vouchertypename, "CGST & SGST not allowed in case of inter state supply", "CGST", i + appendoRowInVoucher);
                                }
                            }
                        }
                        else if (!isIGST_apply(companystateCode, hsnMessage, dr_11, tbltype, codeNo, year, tblvoucher))
                        {
                            if (Totaligstamt > 0)
                            {

                                if (Convert.ToInt32(year) > 2019)
                                {
                                    inserterror(str_vouchertypename, "IGST not allowed in case of intra state supply", "IGST", i + appendoRowInVoucher);
                                }
                                else if (companystateCode != "25" && (companystateCode != "26" || hsnMessage != "25") && hsnMessage != "26")
                                {
                                    inserterror(str_vouchertypename, "IGST not allowed in case of intra state supply", "IGST", i + appendoRowInVoucher);
                                }
                            }
                        }
                        // ItemType values taxable, Nil Rated, Non-Gst and Exempted, compared
                        // ignoring case, are copied as written. Exempt or Exempted becomes
                        // Exempted, and any other text clears txtype.
                        if (dr_11.Table.Columns.Contains("ItemType"))
                        {
                            string hsntype = "";
                            if (dr_11["ItemType"] != null)
                            {
                                hsntype = dr_11["ItemType"].ToString().Trim();
                            }
                            if ((hsntype.ToLower() != "taxable".ToLower()) && (hsntype.ToLower() != "Nil Rated".ToLower()) && (hsntype.ToLower() != "Non-Gst".ToLower()) && (hsntype.ToLower() != "Exempted".ToLower()))
                            {
                                itemDetail_row["txtype"] = "";
                            }
                            else
                            {
                                itemDetail_row["txtype"] = hsntype;
                            }
                            if (hsntype.ToLower() == "Exempt".ToLower() || hsntype.ToLower() == "Exempted".ToLower())
                            {
                                itemDetail_row["txtype"] = "Exempted";
                            }
                        }
                        // If either state value is 99 and all rates are zero, the line becomes Nil
                        // Rated.
                        if (strSposState[0].ToString() == "99" || strSposState[2].ToString() == "99")
                        {
                            if (Totaligstamt + Totalcgstamt + Totalsgstamt == 0)
                            {
                                itemDetail_row["txtype"] = "Nil Rated";
                            }
                        }
                        // A still empty type becomes Taxable when any rate is positive, and
                        // composition inward rows with a rate are reported. Otherwise it becomes
                        // Exempted when isClearTaxCSV is set, or Nil Rated.
                        if (itemDetail_row["txtype"].ToString().Trim() == "")
                        {
                            if (Totaligstamt + Totalcgstamt + Totalsgstamt > 0)
                            {
                                if (dr_11.Table.Columns.Contains("Reccat"))
                                {
                                    if (dr_11["Reccat"].ToString().ToLower() == "Composition".ToLower() && SupplyType == "in")
                                    {
                                        inserterror(str_vouchertypename, "Tax amount not allowed if dealer type is composition.", "Tax amount", i + appendoRowInVoucher, dr_11);
                                    }
                                }
                                itemDetail_row["txtype"] = "Taxable";
                            }
                            else if (isClearTaxCSV)
                            {
                                itemDetail_row["txtype"] = "Exempted";
                            }
                            else
                            {
                                itemDetail_row["txtype"] = "Nil Rated";
                            }
                        }
                        // With isClearTaxCSV, a line whose rates and amounts are all zero is
                        // Exempted whatever type was chosen above.
                        if (isClearTaxCSV)
                        {
                            if (Totaligstamt + Totalcgstamt + Totalsgstamt + ldlamt + ldlcgstamt + ldlsgstamt + Totalonetimeamount == 0)
                            {
                                itemDetail_row["txtype"] = "Exempted";
                            }
                        }
                        // An Exempted line whose rates and amounts add up to more than zero is
                        // reported.
                        if (itemDetail_row["txtype"].ToString().Trim() == "Exempted")
                        {
                            if (Totaligstamt + Totalcgstamt + Totalsgstamt + ldlamt + ldlcgstamt + ldlsgstamt + Totalonetimeamount > 0)
                            {
                                inserterror(str_vouchertypename, "Tax amount not allowed if item type is Exempted.", "item type", i + appendoRowInVoucher, dr_11);
                            }
                        }

                        string warnmessage = "";
                        // HSNs starting with 99 and service lines get NA as QuantityUnit,
                        // overwriting any unit resolved earlier.
                        if (isnotcalHSN)
                        {
                            if (itemDetail_row["ItemHSN"].ToString().Length > 1)
                            {
                                if (itemDetail_row["ItemHSN"].ToString().Substring(0, 2) == "99")
                                {
                                    warnmessage = "NA";
                                }
                            }
                            if (itemDetail_row["GoodOrService"].ToString() == "S")
                            {
                                warnmessage = "NA";
                            }
                            if (warnmessage.Length > 0)
                            {
                                itemDetail_row["QuantityUnit"] = warnmessage;
                            }
                        }
                        if (!isAmazonEcom)
                        {
                            // For CRDRNOTE the header VAL grows by this line's taxable amount plus
                            // every tax amount. From VAL 0, amount 1000 and IGST 180 give 1180.00;
                            // a second line of 500 and 90 then raises the stored header to
                            // 1770.00.
                            if (str_vouchertypename == "CRDRNOTE")
                            {
                                decimal dcItemFrghtLiscostoth = 0;
                                dcItemFrghtLiscostoth = 0;
                                if (!isRemoveInvlidRow)
                                {
                                    dcItemFrghtLiscostoth = ldlamt + ldlcgstamt + ldlsgstamt + Totalonetimeamount
                                    + checkDec(itemDetail_row["Amount"]?.ToString() ?? "") + checkDec(voucherinv["VAL"]?.ToString() ?? "");
                                    voucherinv["VAL"] = dcItemFrghtLiscostoth.ToString("0.00");
                                }
                            }
                        }
                    }
                    // Standard template or b2cs-only: one Rate and one taxable value per line. A
                    // Rate above 99 is reported, and AmazonNew then multiplies the rate by 100, so
                    // 0.18 becomes 18 after the check has passed.
                    if (!softTemp || onlyImpb2cs)
                    {
                        if (dr_11.Table.Columns.Contains("rate"))
                        {
                            itemDetail_row["Rate"] = checkDec(dr_11["rate"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("InvTaxValue"))
                        {
                            itemDetail_row["Amount"] = checkDec(dr_11["InvTaxValue"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("rate"))
                        {
                            ldlrate = checkDec(dr_11["Rate"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("InvTaxValue"))
                        {
                            TotalAmt = checkDec(dr_11["InvTaxValue"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("Cess_Amt"))
                        {
                            Totalonetimeamount = checkDec(dr_11["Cess_Amt"]?.ToString() + "");
                        }
                        if (ldlrate > 99)
                        {
                            inserterror(str_vouchertypename, "Please enter correct Rate", "Rate", i + appendoRowInVoucher, dr_11);
                        }
                        if (ExtraParm == "AmazonNew")
                        {
                            ldlrate = ldlrate * 100;
                            itemDetail_row["Rate"] = ldlrate.ToString();
                        }
                        // Outside Period 13, the final rate must pass isRateFound.
                        if (Period != "13")
                        {
                            if (!isRateFound(ldlrate, 1))
                            {
                                inserterror(str_vouchertypename, "Please enter correct Rate", "Rate", i + appendoRowInVoucher, dr_11);
                            }
                        }
                        string hsnMessage = "";
                        hsnMessage = strSposState[0].ToString();
                        string companystateCode = state_code;
                        // With notcaltax 0, the rate goes wholly to IGST when isIGST_apply is true
                        // and is otherwise split evenly. On 1000 at 18, that gives IGST 180, or
                        // CGST 9% = 90 plus SGST 9% = 90.
                        if (notcaltax == 0)
                        {
                            if (SupplyType == "in")
                            {
                                if (partytaxno.Length > 2)
                                {
                                    companystateCode = partytaxno.ToString().Substring(0, 2);
                                }
                                else
                                {
                                    companystateCode = strSposState[2].ToString();
                                }
                            }
                            if (isIGST_apply(companystateCode, hsnMessage, dr_11, tbltype, codeNo, year, tblvoucher))
                            {
                                Totaligstamt = ldlrate;
                                ldlamt = TotalAmt * Totaligstamt / 100;
                                ldlsgstamt = 0;
                                ldlcgstamt = 0;
                                Totalcgstamt = 0;
                                Totalsgstamt = 0;
                            }
                            else
                            {
                                Totalcgstamt = (ldlrate / 2);
                                Totalsgstamt = (ldlrate / 2);
                                ldlcgstamt = TotalAmt * Totalcgstamt / 100;
                                ldlsgstamt = TotalAmt * Totalsgstamt / 100;
                                ldlamt = 0;
                                Totaligstamt = 0;
                            }
                        }
                        // imps lines are services and every other line goods; both import types
                        // are then taxed fully as IGST when notcaltax is 0.
                        if (tbltype == "imps")
                        {
                            itemDetail_row["GoodOrService"] = "S";
                        }
                        else
                        {
                            itemDetail_row["GoodOrService"] = "G";
                        }
                        if (notcaltax == 0)
                        {
                            if (tbltype == "imps" || tbltype == "impg")
                            {
                                Totaligstamt = ldlrate;
                                ldlamt = TotalAmt * Totaligstamt / 100;
                                ldlsgstamt = 0;
                                ldlcgstamt = 0;
                                Totalcgstamt = 0;
                                Totalsgstamt = 0;
                            }
                        }
                        // Inward lines prefer the sheet's own amounts. After Period 13 the
                        // computed amounts are cleared first, then any IGST_amt, CGST_Amt,
                        // SGST_Amt or Cess_Amt column replaces them.
                        if (SupplyType == "in")
                        {
                            if (Convert.ToInt16(Period) > 13)
                            {
                                Totalonetimeamount = 0;
                                ldlamt = 0;
                                ldlcgstamt = 0;
                                ldlsgstamt = 0;
                            }
                            if (dr_11.Table.Columns.Contains("IGST_amt"))
                            {
                                ldlamt = checkDec(dr_11["IGST_amt"]?.ToString() + "");
                            }
                            if (dr_11.Table.Columns.Contains("CGST_Amt"))
                            {
                                ldlcgstamt = checkDec(dr_11["CGST_Amt"]?.ToString() + "");
                            }
                            if (dr_11.Table.Columns.Contains("SGST_Amt"))
                            {
                                ldlsgstamt = checkDec(dr_11["SGST_Amt"]?.ToString() + "");
                            }
                            if (dr_11.Table.Columns.Contains("Cess_Amt"))
                            {
                                Totalonetimeamount = checkDec(dr_11["Cess_Amt"]?.ToString() + "");
                            }
                            // Inward eligibility here accepts a narrower set of spellings than the
                            // soft template. A blank value is reported for every period.
                            if (dr_11.Table.Columns.Contains("eligibilitytype"))
                            {
                                if (dr_11["eligibilitytype"].ToString() != "" && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Inputs".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Capital Goods".ToLower()
                                && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Input Service".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Input Services".ToLower() && dr_11["eligibilitytype"].ToString().Trim().ToLower() != "Ineligible".ToLower())
                                {
                                    inserterror(str_vouchertypename, "Please enter correct Eligibility of ITC", "Eligibility of ITC", i + appendoRowInVoucher, dr_11);
                                }
                                if (dr_11["eligibilitytype"].ToString() == "")
                                {
                                    inserterror(str_vouchertypename, "Please enter Eligibility of ITC", "Eligibility of ITC", i + appendoRowInVoucher, dr_11);
                                }
                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Inputs".ToLower())
                                {
                                    itemDetail_row["EligibilityType"] = "Input";
                                }
                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Capital Goods".ToLower())
                                {
                                    itemDetail_row["EligibilityType"] = "Capital";
                                    itemDetail_row["GoodOrService"] = "G";
                                }
                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Input Services".ToLower())
                                {
                                    itemDetail_row["EligibilityType"] = "Input Service";
                                    itemDetail_row["GoodOrService"] = "S";
                                }
                                if (dr_11["eligibilitytype"].ToString().Trim().ToLower() == "Ineligible".ToLower())
                                {
                                    itemDetail_row["EligibilityType"] = "Ineligible";
                                }
                            }
                            // Only sheets without an IGST_amt column fill zero amounts from the
                            // rates, using IGST when its rate is positive and CGST and SGST
                            // otherwise.
                            if (!dr_11.Table.Columns.Contains("IGST_amt"))
                            {
                                if (Totaligstamt > 0)
                                {
                                    if (ldlamt == 0)
                                    {
                                        ldlamt = TotalAmt * Totaligstamt / 100;
                                    }
                                }
                                else
                                {
                                    if (ldlcgstamt == 0)
                                    {
                                        ldlcgstamt = TotalAmt * Totalcgstamt / 100;
                                    }
                                    if (ldlsgstamt == 0)
                                    {
                                        ldlsgstamt = TotalAmt * Totalsgstamt / 100;
                                    }
                                }
                            }
                        }
                        // These values are written again after the adjustments below, and that
                        // later write is the one kept.
                        itemDetail_row["IGST_Rate"] = Totaligstamt.ToString("0.000");
                        itemDetail_row["IGST_Amt"] = ldlamt.ToString("0.00");
                        itemDetail_row["CGST_Rate"] = Totalcgstamt.ToString("0.000");
                        itemDetail_row["CGST_Amt"] = ldlcgstamt.ToString("0.00");
                        itemDetail_row["SGST_Rate"] = Totalsgstamt.ToString("0.000");
                        itemDetail_row["SGST_Amt"] = ldlsgstamt.ToString("0.00");
                        itemDetail_row["Cess_Amt"] = Totalonetimeamount.ToString("0.00");
                        // Negative taxable value or tax amounts are reported on every sheet except
                        // b2cs.
                        if (tbltype != "b2cs")
                        {
                            if (TotalAmt < 0)
                            {
                                inserterror(str_vouchertypename, "Enter Correct taxable value", "taxable value", i + appendoRowInVoucher, dr_11);
                            }
                            if (ldlamt < 0)
                            {
                                inserterror(str_vouchertypename, "Enter Correct IGST Amount", "IGST Amount", i + appendoRowInVoucher, dr_11);
                            }
                            if (ldlcgstamt < 0)
                            {
                                inserterror(str_vouchertypename, "Enter Correct CGST Amount", "CGST Amount", i + appendoRowInVoucher, dr_11);
                            }
                            if (ldlsgstamt < 0)
                            {
                                inserterror(str_vouchertypename, "Enter Correct SGST Amount", "SGST Amount", i + appendoRowInVoucher, dr_11);
                            }
                            if (Totalonetimeamount < 0)
                            {
                                inserterror(str_vouchertypename, "Enter Correct Cess Amount", "Cess Amount", i + appendoRowInVoucher, dr_11);
                            }
                        }
                        // WOPAY exports and SEZ without-payment rows keep their rates but have
                        // every amount zeroed. The Period > 13 recompute runs afterwards, so for
                        // those periods a positive rate refills those amounts; only the EXPWOP
                        // zeroing that follows it stays.
                        if (dr_11.Table.Columns.Contains("ExpType"))
                        {
                            if (dr_11["ExpType"].ToString().ToLower() == "WOPAY".ToLower())
                            {
                                Totalonetimeamount = 0;
                                ldlamt = 0;
                                ldlcgstamt = 0;
                                ldlsgstamt = 0;
                            }
                        }
                        if (dr_11.Table.Columns.Contains("Reccat"))
                        {
                            if (dr_11["Reccat"].ToString().ToLower().Contains("SEZ supplies without payment".ToLower()))
                            {
                                Totalonetimeamount = 0;
                                ldlamt = 0;
                                ldlcgstamt = 0;
                                ldlsgstamt = 0;
                            }
                        }
                        if (Convert.ToInt16(Period) > 13)
                        {
                            if (Totaligstamt > 0)
                            {
                                if (ldlamt == 0)
                                {
                                    ldlamt = TotalAmt * Totaligstamt / 100;
                                }
                            }
                            if (Totalcgstamt > 0)
                            {
                                if (ldlcgstamt == 0)
                                {
                                    ldlcgstamt = TotalAmt * Totalcgstamt / 100;
                                }
                            }
                            if (Totalsgstamt > 0)
                            {
                                if (ldlsgstamt == 0)
                                {
                                    ldlsgstamt = TotalAmt * Totalsgstamt / 100;
                                }
                            }
                        }
                        if (dr_11.Table.Columns.Contains("UR_Type"))
                        {
                            if (dr_11["UR_Type"].ToString().Trim() == "EXPWOP")
                            {
                                Totalonetimeamount = 0;
                                ldlamt = 0;
                                ldlcgstamt = 0;
                                ldlsgstamt = 0;
                            }
                        }

                        itemDetail_row["IGST_Rate"] = Totaligstamt.ToString("0.000");
                        itemDetail_row["IGST_Amt"] = ldlamt.ToString("0.00");
                        itemDetail_row["CGST_Rate"] = Totalcgstamt.ToString("0.000");
                        itemDetail_row["CGST_Amt"] = ldlcgstamt.ToString("0.00");
                        itemDetail_row["SGST_Rate"] = Totalsgstamt.ToString("0.000");
                        itemDetail_row["SGST_Amt"] = ldlsgstamt.ToString("0.00");
                        itemDetail_row["Cess_Amt"] = Totalonetimeamount.ToString("0.00");
                        // Rate pairing is checked again on the final values.
                        if (Totalcgstamt != Totalsgstamt)
                        {
                            inserterror(str_vouchertypename, "Please enter same CGST and SGST Rate", "CGST,SGST Rate", i + appendoRowInVoucher, dr_11);
                        }
                        if (Totalcgstamt + Totalsgstamt > 0 && Totaligstamt > 0)
                        {
                            inserterror(str_vouchertypename, "Please enter either IGST or CGST and SGST Rate", "IGST,CGST,SGST Rate", i + appendoRowInVoucher, dr_11);
                        }

                        // Same available-amount handling as in the soft template, now applied to
                        // the final amounts.
                        if (SupplyType == "in")
                        {
                            if (dr_11.Table.Columns.Contains("igstavbl"))
                            {
                                itemDetail_row["IGSTAvbl"] = checkDec(dr_11["igstavbl"]?.ToString() + "").ToString("0.00");
                            }
                            if (dr_11.Table.Columns.Contains("cgstavbl"))
                            {
                                itemDetail_row["CGSTAvbl"] = checkDec(dr_11["cgstavbl"]?.ToString() + "").ToString("0.00");
                            }
                            if (dr_11.Table.Columns.Contains("sgstavbl"))
                            {
                                itemDetail_row["SGSTAvbl"] = checkDec(dr_11["sgstavbl"]?.ToString() + "").ToString("0.00");
                            }
                            if (dr_11.Table.Columns.Contains("cessavbl"))
                            {
                                itemDetail_row["CESSAvbl"] = checkDec(dr_11["cessavbl"]?.ToString() + "").ToString("0.00");
                            }
                            if (dr_11.Table.Columns.Contains("igstavbl"))
                            {
                                if (ldlamt == 0)
                                {
                                    if (checkDec(dr_11["igstavbl"]?.ToString() + "") > 0)
                                    {
                                        inserterror(str_vouchertypename, "IGST available is not allowed in case of intra state supply", "IGST available", i + appendoRowInVoucher);
                                    }
                                }
                            }
                            if (dr_11.Table.Columns.Contains("cgstavbl"))
                            {
                                if (ldlcgstamt == 0)
                                {
                                    if (checkDec(dr_11["cgstavbl"]?.ToString() + "") > 0)
                                    {
                                        inserterror(str_vouchertypename, "CGST & SGST available is not allowed in case of inter state supply", "IGST available", i + appendoRowInVoucher);
                                    }
                                }
                            }

                        }
                        else
                        {
                            itemDetail_row["IGSTAvbl"] = ldlamt.ToString("0.00");
                            itemDetail_row["CGSTAvbl"] = ldlcgstamt.ToString("0.00");
                            itemDetail_row["SGSTAvbl"] = ldlsgstamt.ToString("0.00");
                            itemDetail_row["CESSAvbl"] = Totalonetimeamount.ToString("0.00");
                        }
                        // Here the type depends only on the Rate column: positive gives Taxable,
                        // otherwise Exempted with isClearTaxCSV or Nil Rated.
                        if (ldlrate > 0)
                        {
                            itemDetail_row["txtype"] = "Taxable";
                        }
                        else if (isClearTaxCSV)
                        {
                            itemDetail_row["txtype"] = "Exempted";
                        }
                        else
                        {
                            itemDetail_row["txtype"] = "Nil Rated";
                        }
                        // SEZ and deemed exports are always taxable supplies
                        if (dr_11.Table.Columns.Contains("Reccat"))
                        {
                            if (dr_11["Reccat"].ToString().ToLower().Contains("sez"))
                            {
                                itemDetail_row["txtype"] = "Taxable";
                            }
                            if (dr_11["Reccat"].ToString().ToLower().Contains("deemed"))
                            {
                                itemDetail_row["txtype"] = "Taxable";
                            }
                        }
                        // A Pos text of 97-Other Territory, compared ignoring case, also forces
                        // Taxable.
                        if (dr_11.Table.Columns.Contains("Pos"))
                        {
                            if (dr_11["Pos"].ToString().ToLower() == "97-Other Territory".ToLower())
                            {
                                itemDetail_row["txtype"] = "Taxable";
                            }
                        }
                        // After Period 13, a b2bur line carrying any tax makes its voucher reverse
                        // charge: the stored header if the id is already in tblvoucher, or else
                        // the header being built.
                        if (Convert.ToInt16(Period) > 13)
                        {
                            if (tbltype == "b2bur" && ((ldlamt + ldlcgstamt + ldlsgstamt + Totalonetimeamount) > 0))
                            {
                                DataView dv_vchk = new DataView();
                                dv_vchk = tblvoucher.DefaultView;
                                dv_vchk.RowFilter = "VOUCHER_id=" + lon_voucher_id.ToString();
                                if (dv_vchk.Count > 0)
                                {
                                    // dv_vch and dv_vchk are both tblvoucher.DefaultView, so this
                                    // filter repeats the one just applied.
                                    dv_vch.RowFilter = "voucher_id = " + lon_voucher_id.ToString();
                                    if (dv_vch.Count > 0)
                                    {
                                        dv_vch[0]["IndRevCharge"] = "Y";
                                    }
                                }
                                else
                                {
                                    voucherinv["IndRevCharge"] = "Y";
                                }
                            }
                        }

                        string warnmessage = "";
                        // Same NA unit marking as in the soft template, applied to this layout's
                        // HSN and goods-or-service value.
                        if (isnotcalHSN)
                        {
                            if (itemDetail_row["ItemHSN"].ToString().Length > 1)
                            {
                                if (itemDetail_row["ItemHSN"].ToString().Substring(0, 2) == "99")
                                {
                                    warnmessage = "NA";
                                }
                            }
                            if (itemDetail_row["GoodOrService"].ToString() == "S")
                            {
                                warnmessage = "NA";
                            }
                            if (warnmessage.Length > 0)
                            {
                                itemDetail_row["QuantityUnit"] = warnmessage;
                            }
                        }
                    }
                    // For Amazon input, a line with tax needs a non-zero stored invoice value
                    // unless CheckXLinvvalue is set. QuantityUnit is then fixed to PCS and the
                    // quantity copied.
                    if (isAmazonEcom)
                    {
                        if (ldlamt + ldlcgstamt + ldlsgstamt + Totalonetimeamount > 0)
                        {
                            DataView dv_vchk = new DataView();
                            dv_vchk = tblvoucher.DefaultView;
                            dv_vchk.RowFilter = "VOUCHER_id=" + lon_voucher_id.ToString();
                            if (dv_vchk.Count > 0)
                            {
                                dv_vch.RowFilter = "voucher_id = " + lon_voucher_id.ToString();
                                if (dv_vch.Count > 0)
                                {
                                    if (checkDec(dv_vch[0]["val"].ToString()) == 0 && !CheckXLinvvalue)
                                    {
                                        inserterror(str_vouchertypename, "Enter Correct invoice value", "invoice value", i + appendoRowInVoucher);
                                    }
                                }
                            }
                        }
                        itemDetail_row["QuantityUnit"] = "PCS";
                        if (Totaligstamt > 0)
                        {
                            if (ldlamt == 0 && !isAmazonEcom)
                            {
                                inserterror(str_vouchertypename, "Enter Correct IGST Amount", "IGST Amount", i + appendoRowInVoucher);
                            }
                        }
                        if (Totalcgstamt > 0)
                        {
                            if (ldlcgstamt + ldlsgstamt == 0 && !isAmazonEcom)
                            {
                                inserterror(str_vouchertypename, "Enter Correct CGST Amount", "CGST Amount", i + appendoRowInVoucher);
                            }
                        }
                        if (dr_11.Table.Columns.Contains("Qty"))
                        {
                            itemDetail_row["QuantityValue"] = checkDec(dr_11["Qty"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("Qty"))
                        {
                            itemDetail_row["Quantity"] = checkDec(dr_11["Qty"]?.ToString() + "");
                        }
                    }

                    // If all available columns of an inward line sum to zero and its eligibility
                    // is neither blank nor Ineligible, each available column present takes the
                    // full tax amount. For example, blank available IGST, Inputs and IGST 180 give
                    // IGSTAvbl 180.00.
                    if (SupplyType == "in")
                    {
                        decimal avblamt;
                        avblamt = 0;
                        if (dr_11.Table.Columns.Contains("igstavbl"))
                        {
                            avblamt = avblamt + checkDec(dr_11["igstavbl"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("cgstavbl"))
                        {
                            avblamt = avblamt + checkDec(dr_11["cgstavbl"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("sgstavbl"))
                        {
                            avblamt = avblamt + checkDec(dr_11["sgstavbl"]?.ToString() + "");
                        }
                        if (dr_11.Table.Columns.Contains("cessavbl"))
                        {
                            avblamt = avblamt + checkDec(dr_11["cessavbl"]?.ToString() + "");
                        }
                        if (avblamt == 0)
                        {
                            if (dr_11.Table.Columns.Contains("eligibilitytype"))
                            {
                                if (dr_11["eligibilitytype"].ToString() != "" && dr_11["eligibilitytype"].ToString().ToLower() != "Ineligible".ToLower())
                                {
                                    if (dr_11.Table.Columns.Contains("igstavbl"))
                                    {
                                        itemDetail_row["IGSTAvbl"] = ldlamt.ToString("0.00");
                                    }
                                    if (dr_11.Table.Columns.Contains("cgstavbl"))
                                    {
                                        itemDetail_row["CGSTAvbl"] = ldlcgstamt.ToString("0.00");
                                    }
                                    if (dr_11.Table.Columns.Contains("sgstavbl"))
                                    {
                                        itemDetail_row["SGSTAvbl"] = ldlsgstamt.ToString("0.00");
                                    }
                                    if (dr_11.Table.Columns.Contains("cessavbl"))
                                    {
                                        itemDetail_row["CESSAvbl"] = Totalonetimeamount.ToString("0.00");
                                    }
                                }
                            }
                        }
                    }

                    // Descriptions longer than 250 characters are reported.
                    if (itemDetail_row["ItemName"].ToString().Length > 250)
                    {
                        inserterror(str_vouchertypename, "Enter correct Goods/Service Description", "Goods/Service Description", i + appendoRowInVoucher, dr_11);
                    }
                    // Any GoodOrService value longer than one character is reduced to G.
                    if (itemDetail_row["GoodOrService"].ToString().Length > 1)
                    {
                        itemDetail_row["GoodOrService"] = "G";
                    }
                    // Unnamed items are named from the sum of the three rates; a total of 18 gives
                    // "18% Rated Item".
                    if (itemDetail_row["ItemName"].ToString() == "")
                    {
                        itemDetail_row["ItemName"] = (Totaligstamt + Totalcgstamt + Totalsgstamt).ToString() + "% Rated Item";
                    }
                    // Tally amounts come from the sheet when IGST_Tally exists, and then all four
                    // Tally columns must exist. Otherwise they equal the computed tax amounts.
                    if (dr_11.Table.Columns.Contains("IGST_Tally"))
                    {
                        itemDetail_row["IGST_Tally"] = checkDec(dr_11["IGST_Tally"]?.ToString() + "").ToString("0.00");
                        itemDetail_row["CGST_Tally"] = checkDec(dr_11["CGST_Tally"]?.ToString() + "").ToString("0.00");
                        itemDetail_row["SGST_Tally"] = checkDec(dr_11["SGST_Tally"]?.ToString() + "").ToString("0.00");
                        itemDetail_row["Cess_Tally"] = checkDec(dr_11["Cess_Tally"]?.ToString() + "").ToString("0.00");
                    }
                    else
                    {
                        itemDetail_row["IGST_Tally"] = ldlamt.ToString("0.00");
                        itemDetail_row["CGST_Tally"] = ldlcgstamt.ToString("0.00");
                        itemDetail_row["SGST_Tally"] = ldlsgstamt.ToString("0.00");
                        itemDetail_row["Cess_Tally"] = Totalonetimeamount.ToString("0.00");
                    }
                    // CGST and SGST amounts must be identical; for example, 90 and 90.01 is
                    // reported.
                    if (ldlcgstamt != ldlsgstamt)
                    {
                        inserterror(str_vouchertypename, "Please enter correct cgst and sgst amount", "cgst", i + appendoRowInVoucher, dr_11);
                    }
                    // For isGSTR6, the three tax amounts and the taxable value must each lie
                    // between MinValue and MaxValue; the upper bound is compared as double.
                    if (isGSTR6)
                    {
                        if (ldlamt < MinValue || ((double)ldlamt > MaxValue))
                        {
                            inserterror(str_vouchertypename, "Please enter correct igst amount value should be between " + MinValue + " to " + MaxValue, "igst", i + appendoRowInVoucher, dr_11);

                        }
                        if (ldlcgstamt < MinValue || ((double)ldlcgstamt > MaxValue))
                        {
                            inserterror(str_vouchertypename, "Please enter correct igst amount value should be between " + MinValue + " to " + MaxValue, "cgst", i + appendoRowInVoucher, dr_11);

                        }
                        if (ldlsgstamt < MinValue || (double)ldlsgstamt > MaxValue)
                        {
                            inserterror(str_vouchertypename, "Please enter correct igst amount value should be between " + MinValue + " to " + MaxValue, "sgst", i + appendoRowInVoucher, dr_11);

                        }
                        if (TotalAmt < MinValue || (double)TotalAmt > MaxValue)
                        {
                            inserterror(str_vouchertypename, "Please enter correct amount value should be between " + MinValue + " to " + MaxValue, "taxable value", i + appendoRowInVoucher, dr_11);
                        }
                    }
                    // Trims every non-empty value of the item line.
                    foreach (DataColumn dc in tblinventory.Columns)
                    {
                        if (itemDetail_row[dc.ColumnName].ToString() != "")
                        {
                            itemDetail_row[dc.ColumnName] = itemDetail_row[dc.ColumnName]?.ToString() + "";
                            itemDetail_row[dc.ColumnName] = itemDetail_row[dc.ColumnName].ToString().Trim();
                        }
                    }

                }
                writeinlog(logfile, "isErrorExists " + isErrorExists + " " + (appendoRowInVoucher + i) + " at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + System.Environment.NewLine);
                // A non-empty Error cell marks the row as failed even when no check in this method
                // reported anything.
                if (!isErrorExists)
                {
                    if (dr_11.Table.Columns.Contains("Error"))
                    {
                        if ((dr_11["Error"]?.ToString() ?? "").Trim().Length > 0)
                        {
                            isErrorExists = true;
                        }
                    }
                }

                // Header and ledger are committed only for the first error-free row of a voucher
                // id. dic_voucher receives the key at the same time, so when the first row for a
                // key fails, the next row with that key is treated as new and gets a fresh id.
                if (!dic_ledger.ContainsKey(lon_voucher_id))
                {
                    if (!isErrorExists)
                    {
                        dic_voucher.Add(strwhere, lon_voucher_id);
                        // Sheet Tally amounts are recorded per voucher id as
                        // "IGST~CGST~SGST~Cess". Inward rows are skipped when they have no GSTIN
                        // and are marked Y for reverse charge; outward rows are recorded only in
                        // Period 13.
                        if (dr_11.Table.Columns.Contains("IGST_Tally"))
                        {
                            if (SupplyType == "in")
                            {
                                bool chkin = true;
                                if (dr_11["GSTIN"].ToString() == "" && dr_11["IndRevCharge"].ToString().ToUpper() == "Y")
                                {
                                    chkin = false;
                                }
                                if (chkin)
                                {
                                    dic_VOUCHER1.Add(lon_voucher_id.ToString(), dr_11["IGST_Tally"].ToString() + "~" + dr_11["CGST_Tally"].ToString() + "~" + dr_11["SGST_Tally"].ToString()
                                            + "~" + dr_11["Cess_Tally"].ToString());
                                }
                            }
                            else if (SupplyType == "out" && Period == "13")
                            {
                                dic_VOUCHER1.Add(lon_voucher_id.ToString(), dr_11["IGST_Tally"].ToString() + "~" + dr_11["CGST_Tally"].ToString() + "~" + dr_11["SGST_Tally"].ToString()
                                           + "~" + dr_11["Cess_Tally"].ToString());
                            }
                        }
                        tblvoucher.Rows.Add(voucherinv);

                        // Stores "amount~GSTIN~ledger name", read back as strRateVal by later rows
                        // with the same id.
                        dic_ledger.Add(lon_voucher_id, voucherledger["AMOUNT"].ToString() + "~" + voucherledger["GSTCLASS"].ToString() + "~" + voucherledger["LEDGERNAME"].ToString());
                        tblledger.Rows.Add(voucherledger);
                        writeinlog(logfile, "In voucher and ledger table row inserted of no.  " + (appendoRowInVoucher + i) + " at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + System.Environment.NewLine);
                    }
                }
                // Exempt sheets already added their item lines above, so only the flag is cleared.
                // Every other sheet adds its single item line when the row is error-free,
                // including rows that joined an existing voucher.
                if (tbltype == "exemp" || tbltype == "exempcmp")
                {
                    isErrorExists = false;
                }
                else
                {
                    if (!isErrorExists)
                    {
                        tblinventory.Rows.Add(itemDetail_row);
                        writeinlog(logfile, "In inventory table row inserted of no.  " + (appendoRowInVoucher + i) + " at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + System.Environment.NewLine);
                    }
                }

                // Sends a space and flushes the response after each row, so this method needs a
                // live HttpContext and writes to the client while the import runs.
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();
                // Both counters advance once per source row, whether or not the row produced
                // output.
                i = i + 1;
                inoice_no_manual = inoice_no_manual + 1;
            }
        }
    }
}
