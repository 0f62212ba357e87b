/*
 * Turns each row of one imported return sheet (tbl1b2b) into rows of three output tables: one
 * voucher header and one ledger line per distinct document, and one inventory line per sheet row.
 * Rows that share a document number, type and, where applicable, date or party are grouped through
 * two dictionaries. One maps a key string to a voucher id; the other maps that id to the first
 * row's amount, GSTIN and ledger name, so later rows can be checked against it. Tax fields come
 * either from separate IGST, CGST and SGST rate columns (soft template) or from a single rate that
 * is split by whether IGST is charged. Validation failures go through inserterror, and a row
 * reaches the tables only while isErrorExists stays false; progress goes to text logs and the HTTP
 * response is flushed after each row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using HtmlAgilityPack;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        #region "variables"

        /// <summary>
        /// tbltype selects the sheet kind (b2b, b2c, cdnr, exp, imps, impg, impgsez, rev, sez, de
        /// and exempcmp are tested below) and drives numbering, party type and tax rules.
        /// SupplyType is compared with "out" and "in". softTemp selects the multi-rate column
        /// layout unless onlyImpb2cs is also set. The own state code comes from the first two
        /// characters of partygstin. Period must parse as an integer because it is converted below.
        /// The three target tables are appended to in place.
        /// </summary>
        private void fillinvoucher_ledger_inv_New(System.Data.DataTable tbl1b2b, System.Data.DataTable tblvoucher, System.Data.DataTable tblledger, System.Data.DataTable tblinventory, string VOUCHERTYPENAME, string tbltype, string codeNo, string year, string Period, string SupplyType, string partygstin,bool onlyImpb2cs,bool softTemp)
        {
            #region variabsle

            // An empty sheet returns before any log folder or log file is touched.
            if (tbl1b2b.Rows.Count <= 0)
                return;

            // The folder is created only if it is missing; Directory.CreateDirectory also builds
            // any missing parent folders.
            string path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // This log path is resolved relative to the current request, not under
            // ~/BrineVik/Format/log like path1. So it can land in a different folder from the one
            // created above.
            string pathLogImp = HttpContext.Current.Server.MapPath("log/logImp_" + codeNo + ".txt");
            writeinlog(pathLogImp, "Process start for  " + tbltype + "  " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));

            // Per-client, per-period log that records, for each sheet row, its error state and
            // which tables received it.
            string path1 = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/log_" + codeNo + "_" + Period + "_" + year + ".txt");
            writeinlog(path1, "Process start for  " + tbltype + " at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt"));

            // intSTART continues the voucher table's row count and numbers generated document
            // numbers. intSTARTSR counts sheet rows from 1 and, together with startRow, gives the
            // row number used in error messages. intvocuherid is the current row's voucher id, and
            // intlastVoucherId is the last id handed out.
            long intSTART = 0;
            long intSTARTSR = 1;
            long intvocuherid = 1;
            long intlastVoucherId = 0;
            isErrorExists = false;
            string INVNO = "";
            string Pos = "";
            string statename = "";
            string gstin1 = "";
            // Tax working values are declared outside the loop and reset before each row's
            // inventory line is built.
            decimal INVTAXVALUE = 0;
            decimal rate = 0;
            decimal igst = 0;
            decimal cgst = 0;
            decimal sgst = 0;
            decimal igst_avbl = 0;
            decimal cgst_avbl = 0;
            decimal sgst_avbl = 0;
            decimal cess = 0;

            // A party GSTIN longer than two characters gives its first two characters as the own
            // state code, which is resolved to a state name for the state lookups below; otherwise
            // both values stay empty.
            if (partygstin.Length > 2)
            {
                Pos = partygstin.ToString().Substring(0, 2);
                statename = getgststatenamebycode(Pos, year);
            }

            intSTART = tblvoucher.Rows.Count + 1;

            // vchType is stored as docNature on each voucher. vchType1 is the sheet name passed to
            // every inserterror and removal call. In the soft template, b2b and cdnr map to
            // separate names for outward and inward supply, e.g. cdnr with SupplyType "in" gives
            // "CRDR_RCMSEZIMP".
            string vchType = tbltype;
            string vchType1 = tbltype;
            if (softTemp)
            {
                if (tbltype == "b2b")
                {
                    vchType1 = SupplyType == "out" ? "Outward Supply" : "RCMSEZIMP";
                }
                else if (tbltype == "cdnr")
                {
                    vchType1 = SupplyType == "out" ? "CRDRNOTE" : "CRDR_RCMSEZIMP";
                }

            }
            // Offset added to intSTARTSR when reporting a row, so the first sheet row is reported
            // as row 3 (1 + 2).
            int startRow = 2;

            // Takes the highest existing VOUCHER_id and increments it here, then again before each
            // new voucher, so new ids start two above it: a maximum of 10 gives 12 for the first
            // new document. On an empty table Compute yields DBNull, TryParse leaves 0, and the
            // first new id is 2.
            Int64.TryParse(tblvoucher.Compute("MAX(VOUCHER_id)", "").ToString(), out intlastVoucherId);
            intlastVoucherId++;

            if (intSTART == 0)
            {
                intSTART = 1;
            }
            // dicVouhc maps a document key string to its voucher id, and dicVouhcVal maps that id
            // to "InvValue~GSTIN~ledger name" from the first accepted row. Both are filled only
            // when a document's first row is accepted, so later rows of the same document add
            // inventory lines only.
            Dictionary<string, long> dicVouhc = new Dictionary<string, long>();
            Dictionary<long, string> dicVouhcVal = new Dictionary<long, string>();
            // These are the tables' own DefaultView objects, so setting RowFilter on them below
            // filters those shared views directly.
            DataView dvVouchr = null;
            DataView dv1b2b = null;
            if (tblvoucher != null)
            {
                dvVouchr = tblvoucher.DefaultView;
            }
            if (tbl1b2b != null)
            {
                dv1b2b = tbl1b2b.DefaultView;
            }
            #endregion


            foreach (DataRow item in tbl1b2b.Rows)
            {
                // Checked before every row; once the flag is set, the method returns and any rows
                // already added remain in the tables.
                if (_is1000Error)
                {
                    return;
                }
                // Reset per row and read at the end to decide whether the new rows are added. The
                // voucher, ledger and inventory rows are created detached and attached only
                // through Rows.Add.
                isErrorExists = false;
                DataRow row = tblvoucher.NewRow();
                DataRow ledgerrow = tblledger.NewRow();
                DataRow invyrow = tblinventory.NewRow();
                INVNO = "";


                // Sheets without their own document number get a generated one built from the
                // type, intSTART, the first three letters of the period's short month name, the
                // year from its third character on, and the branch. For example, b2c with intSTART
                // 5 and branch 0 gives "b2c-5/" + month + "/" + year suffix. impgsez uses the
                // prefix "sez".
                if (tbltype == "b2c" || tbltype == "rev" || tbltype == "imps" || tbltype == "impg" || tbltype == "impgsez" || tbltype == "impg")
                {
                    string type = tbltype;
                    if (tbltype == "impgsez")
                    {
                        type = "sez";
                    }
                    INVNO = type + "-" + intSTART.ToString() + "/" + getmontName_short(Convert.ToInt32(Period)).Substring(0, 3) + "/" + year.Substring(2);
                    if (_BranchId > 0)
                    {
                        INVNO = INVNO + "/" + _BranchId.ToString();
                    }
                    // Over 16 characters, the type prefix is dropped first; if the number is still
                    // too long, every slash is removed. The result is not cut any further, so it
                    // can still exceed 16 characters.
                    if (INVNO.Length > 16)
                    {
                        INVNO = INVNO.Replace(type + "-", "");
                    }
                    if (INVNO.Length > 16)
                    {
                        INVNO = INVNO.Replace("/", "");
                    }
                }
                else
                {
                    // The number is trimmed and written back into the sheet row. Apostrophes are
                    // then doubled because INVNO is embedded in single-quoted filter text in the
                    // key and in the DataView filters below.
                    if (item.Table.Columns.Contains("InvNo"))
                    {
                        item["InvNo"] = item["InvNo"] + string.Empty;
                        item["InvNo"] = item["InvNo"].ToString().Trim();
                        INVNO = Convert.ToString(item["InvNo"]).Trim().Replace("'", "''");
                    }
                    else if (item.Table.Columns.Contains("NoteNo"))
                    {
                        item["NoteNo"] = item["NoteNo"] + string.Empty;
                        item["NoteNo"] = item["NoteNo"].ToString().Trim();
                        INVNO = Convert.ToString(item["NoteNo"]).Trim().Replace("'", "''");
                    }
                    else
                    {
                        // Neither number column is present: the number is generated as above, but
                        // from intSTARTSR, the sheet row counter, and without the length trimming.
                        INVNO = tbltype + "-" + intSTARTSR.ToString() + "/" + getmontName_short(Convert.ToInt32(Period)).Substring(0, 3) + "/" + year.Substring(2);
                        if (_BranchId > 0)
                        {
                            INVNO = INVNO + "/" + _BranchId.ToString();
                        }
                    }
                }
                // Spaces inside the number are also removed, so "INV 01" and "INV01" group into
                // the same voucher.
                INVNO = INVNO.Replace(" ", "");
                gstin1 = "";
                // The GSTIN is trimmed and written back into the sheet row. gstin1 is the
                // upper-cased value after the Regex.Replace, with apostrophes removed, and stays
                // empty when the sheet has no GSTIN.
                if (item.Table.Columns.Contains("GSTIN"))
                {
                    item["GSTIN"] = item["GSTIN"] + string.Empty;
                    item["GSTIN"] = item["GSTIN"].ToString().Trim();

                    if (item["GSTIN"].ToString().Trim().Length > 0)
                    {
                        string strRegex = "^0-9A-Z";

                        gstin1 = System.Text.RegularExpressions.Regex.Replace(item["GSTIN"].ToString().Trim().ToUpper(), strRegex, "");
                        gstin1 = gstin1.Replace("'", "");
                        gstin1 = gstin1.Trim();
                    }
                }
                // Both lookups return a "~"-separated string. Part 1 is later stored as POS and
                // LEDSTATENAME and part 3 as STATENAME, so the result must have at least four
                // parts.
                string[] statePos = null;
                if (softTemp && !onlyImpb2cs)
                {
                    statePos = getbrinevikStatePos(item, year, statename).Split('~');
                }
                else
                {
                    statePos = getsatePos(tbltype, item, SupplyType, Pos, softTemp, onlyImpb2cs, year, statename, gstin1).Split('~');
                }
                string xx = "";
                // A blank number is an error only for b2b, sez, exp and de; other sheet types
                // continue with an empty number.
                if (INVNO.Trim() == "")
                {
                    if (tbltype == "b2b" || tbltype == "sez" || tbltype == "exp" || tbltype == "de")
                    {
                        string msg = "Document No. cannot be blank";
                        string Hname = "Document No.";
                        inserterror(vchType1, msg, Hname, intSTARTSR + startRow, item);
                    }
                }
                // The document type comes from doctyp, otherwise from notetype; column names match
                // regardless of case. Credit and debit notes get a C or D code plus a voucher type
                // name. Invoice and Bill of Entry become I, blank defaults to I, and any other
                // text passes through unchanged as the doctyp value.
                string extNoteType = "";
                string notetype1= "";
                if (item.Table.Columns.Contains("doctyp"))
                {
                    notetype1 = item["doctyp"].ToString().Trim();
                }
                else if (item.Table.Columns.Contains("notetype"))
                {
                    notetype1 = item["NoteType"].ToString().Trim();
                }
                if (notetype1.ToUpper() == "Credit Note".ToUpper() || notetype1.ToUpper() == "Cr".ToUpper())
                {
                    extNoteType = "Credit Note";
                    notetype1 = "C";
                }
                if (notetype1.Trim().ToUpper() == "Debit Note".ToUpper() || notetype1.ToUpper() == "Dr".ToUpper())
                {
                    extNoteType = "Debit Note";
                    notetype1 = "D";
                }
                if (notetype1.ToUpper() == "Invoice".ToUpper() || notetype1.ToUpper() == "Bill of Entry".ToUpper())
                {
                    notetype1 = "I";
                }
                if (notetype1 == "")
                {
                    notetype1 = "I";
                }
                // xx is this row's grouping key: the number plus the voucher type, using the note
                // type for notes. It is used here only as a dictionary key, so only its exact text
                // matters.
                if (extNoteType.Length > 0)
                {
                    xx = "VOUCHERNUMBER='" + INVNO + "' and VOUCHERTYPENAME in ('" + extNoteType + "')";
                }
                else
                {
                    xx = "VOUCHERNUMBER='" + INVNO + "' and VOUCHERTYPENAME='" + VOUCHERTYPENAME + "'";
                }
                // Inward rev and impgsez documents also key on the GSTIN, and on the receiver name
                // when the GSTIN is blank, so the same number from two suppliers gives two
                // vouchers. Both types need a gstin column, or the indexer throws.
                if (SupplyType == "in")
                {
                    if (tbltype == "rev" || tbltype=="impgsez")
                    {
                        xx = xx + " and gstin='" + item["gstin"].ToString().Trim() + "'";
                    }
                    if (tbltype == "rev" || tbltype == "impgsez")
                    {
                        if (item["gstin"].ToString().Trim() == "" && item.Table.Columns.Contains("recname"))
                        {
                            xx = xx + " and PARTYLEDGERNAME='" + item["recname"].ToString().Trim() + "'";
                        }
                    }
                }
                // Outward sheets with a receiver name also key on the normalized document date, so
                // equal numbers on different dates stay separate vouchers. The cell is first
                // coerced to text so that a DBNull reads as an empty string.
                if (SupplyType == "out" && item.Table.Columns.Contains("recname"))
                {
                    if (item.Table.Columns.Contains("InvDate"))
                    {
                        item["InvDate"] = item["InvDate"] + string.Empty;
                        xx = xx + " and InvDate='" + checkDate(item["InvDate"].ToString()) + "'";
                    }
                    else if (item.Table.Columns.Contains("NoteDate"))
                    {
                        item["NoteDate"] = item["NoteDate"] + string.Empty;
                        xx = xx + " and NoteDate='" + checkDate(item["NoteDate"].ToString()) + "'";
                    }
                }
                // First row of a document: takes the next voucher id and fills the header row. The
                // id is used up even if the row later fails, so accepted ids can have gaps.
                if (!dicVouhc.ContainsKey(xx))
                {
                    intlastVoucherId++;
                    intvocuherid = intlastVoucherId;
                    row["Client_Id"] = codeNo;
                    row["FinYear"] = year;
                    row["Period"] = Period;
                    row["Supply_Type"] = SupplyType;
                    row["VOUCHER_id"] = intvocuherid.ToString();

                    row["GSTIN"] = gstin1;

                    row["BranchId"] = _BranchId.ToString();

                    row["docNature"] = vchType;
                    // The document date is the normalized invoice or note date, which is also
                    // written back into the sheet row. When neither column exists, a period
                    // default is used. A null or empty result leaves DATE and REFERENCEDATE unset.
                    string vvisDate = "";
                    if (item.Table.Columns.Contains("InvDate"))
                    {
                        item["InvDate"] = checkDate(item["InvDate"] + "");
                        vvisDate = checkDate(item["InvDate"] + "");
                    }
                    else if (item.Table.Columns.Contains("NoteDate"))
                    {
                        item["NoteDate"] = checkDate(item["NoteDate"] + "");
                        vvisDate = checkDate(item["NoteDate"] + "");
                    }
                    else
                    {
                        vvisDate = getdefdate(Period, year);
                    }
                    if (vvisDate == null)
                    {
                        vvisDate = "";
                    }
                    if (vvisDate != "")
                    {
                        row["DATE"] = vvisDate;
                        row["REFERENCEDATE"] = vvisDate;
                    }
                    // vchDate falls back to the invoice date when it normalizes to empty.
                    if (item.Table.Columns.Contains("vchDate"))
                    {
                        item["vchDate"] = item["vchDate"] + string.Empty;
                        item["vchDate"] = checkDate(item["vchDate"] + "");
                        if (item["vchDate"].ToString() == "")
                        {
                            item["vchDate"] = item["InvDate"];
                        }
                        row["vchDate"] = item["vchDate"];
                    }
                    // State name and place of supply come from parts 3 and 1 of the lookup result.
                    row["STATENAME"] = statePos[3].ToString();
                    row["POS"] = statePos[1].ToString();
                    // Notes keep the sheet kind in DN_OrgInvNature, take the note type as their
                    // voucher type, and store a fixed reason text.
                    if (notetype1 == "C" || notetype1 == "D")
                    {
                        row["DN_OrgInvNature"] = tbltype;
                        row["rsn"] = "07-Others";
                        row["VOUCHERTYPENAME"] = extNoteType;
                        row["VOUCHERTYPENAME_ORG"] = extNoteType;
                    }
                    else
                    {
                        row["VOUCHERTYPENAME"] = VOUCHERTYPENAME;
                        row["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                    }
                    row["VOUCHERNUMBER"] = INVNO;
                    row["REFERENCE"] = INVNO;
                    row["VOUCHERNUMBER_ORG"] = INVNO;
                    // Party name: the receiver name with apostrophes doubled and double quotes
                    // removed. b2c uses a fixed bulk name. Otherwise it is the sheet type when
                    // there is no GSTIN, and empty when there is one.
                    if (item.Table.Columns.Contains("recname"))
                    {
                        row["PARTYLEDGERNAME"] = item["recname"].ToString().Trim().Replace("'", "''").Replace("\"", "");
                    }
                    else if (tbltype == "b2c")
                    {
                        row["PARTYLEDGERNAME"] = "Small Customer Bulk Entry";
                    }
                    else
                    {
                        row["PARTYLEDGERNAME"] = gstin1 == "" ? tbltype : "";
                    }
                    row["BASICBUYERSSALESTAXNO"] = gstin1;

                    // VAL is the invoice value after checkDec; for CRDRNOTE sheets it is increased
                    // further down for each line.
                    if (item.Table.Columns.Contains("InvValue"))
                    {
                        row["VAL"] = checkDec(item["InvValue"].ToString());
                    }

                    // Reverse charge defaults to N, or Y for rev. A sheet IndRevCharge column and
                    // the imps/impg rule further down can replace it.
                    row["IndRevCharge"] = "N";
                    if (tbltype == "rev")
                    {
                        row["IndRevCharge"] = "Y";
                    }
                    // For import sheets, BillDes is "01" when the IGST amount, or the cess amount
                    // if IGST is zero, is above zero; otherwise it is "02". For example, IGST 0
                    // and cess 5 gives "01". Unparsable values count as 0, and both columns must
                    // exist.
                    if (tbltype == "impg" || tbltype == "impgsez")
                    {
                        if (tbltype == "impgsez")
                        {
                            row["PARTYTYPE"] = "sez";
                        }
                        decimal igstValue = 0;
                        decimal.TryParse(item["IGST_amt"].ToString(), out igstValue);
                        if (igstValue == 0)
                        {
                            decimal.TryParse(item["Cess_Amt"].ToString(), out igstValue);
                        }
                        if (igstValue > 0)
                        {
                            row["BillDes"] = "01";
                        }
                        else
                        {
                            row["BillDes"] = "02";
                        }
                    }
                    // PARTYTYPE is set in several steps and the last one that applies wins. The
                    // order is: Reccat, fixed types for de, sez, cdnr and exempcmp, a GSTIN lookup
                    // when still empty outside the soft template, "Regular" as the fallback, then
                    // export, overseas and e-commerce overrides. Finally, long names are shortened
                    // to codes.
                    if (item.Table.Columns.Contains("Reccat") && !string.IsNullOrEmpty(item["Reccat"].ToString()))
                    {
                        row["PARTYTYPE"] = item["Reccat"].ToString();
                    }
                    row["doctyp"] = notetype1;

                    // diffprcnt becomes false only for the exact text "100". clmrfnd and sec7act
                    // become true only for the exact text "Yes"; any other text, including "yes",
                    // gives false.
                    if (item.Table.Columns.Contains("diffprcnt"))
                    {
                        if (item["diffprcnt"].ToString() == "100")
                        {
                            row["diffprcnt"] = false;
                        }
                        else
                        {
                            row["diffprcnt"] = true;
                        }
                    }
                    if (item.Table.Columns.Contains("clmrfnd"))
                    {
                        if (item["clmrfnd"].ToString() == "Yes")
                        {
                            row["clmrfnd"] = true;
                        }
                        else
                        {
                            row["clmrfnd"] = false;
                        }
                    }
                    if (item.Table.Columns.Contains("sec7act"))
                    {
                        if (item["sec7act"].ToString() == "Yes")
                        {
                            row["sec7act"] = true;
                        }
                        else
                        {
                            row["sec7act"] = false;
                        }
                    }
                    if (tbltype == "de")
                    {
                        row["PARTYTYPE"] = "EOU";
                    }
                    // sez sheets need an ExpType column: WPAY gives "01", anything else gives
                    // "02".
                    if (tbltype == "sez")
                    {
                        row["PARTYTYPE"] = "sez";
                        if (item["ExpType"].ToString() == "WPAY")
                        {
                            row["BillDes"] = "01";
                        }
                        else
                        {
                            row["BillDes"] = "02";
                        }
                    }
                    // cdnr looks up the party type from the GSTIN for this client and year, and
                    // needs a GSTIN column.
                    if (tbltype == "cdnr")
                    {
                        row["PARTYTYPE"] = getPartyCategory(item["GSTIN"].ToString().Trim(), codeNo, year, tblvoucher);
                    }
                       
                    if (tbltype == "exempcmp")
                    {
                        row["PARTYTYPE"] = "Composition";
                    }
                    // Concatenation turns a DBNull into an empty string, so the length tests below
                    // work on unset values.
                    row["PARTYTYPE"] = row["PARTYTYPE"] + string.Empty;

                    if (row["PARTYTYPE"].ToString().Length == 0 && !softTemp)
                    {
                        if (item.Table.Columns.Contains("GSTIN"))
                        {
                            row["PARTYTYPE"] = getPartyCategory(item["GSTIN"].ToString().Trim(), codeNo, year, tblvoucher);
                        }
                    }
                    if (row["PARTYTYPE"].ToString().Length == 0)
                    {
                        row["PARTYTYPE"] = "Regular";
                    }
                    // For rows with a port code, BillDes comes from ExpType (WPAY or not) or from
                    // a BillDes text of With GST or Without GST; any other BillDes text leaves the
                    // earlier value. BillNo is taken from shpbillno, then from BillNo, which wins
                    // when both exist.
                    if (item.Table.Columns.Contains("PortCode"))
                    {
                        row["PortCode"] = item["PortCode"].ToString();
                        if (item.Table.Columns.Contains("ExpType"))
                        {
                            if (item["ExpType"].ToString().Trim().ToLower() == "WPAY".ToLower())
                            {
                                row["BillDes"] = "01";
                            }
                            else
                            {
                                row["BillDes"] = "02";
                            }
                        }
                        else if (item.Table.Columns.Contains("BillDes"))
                        {
                            item["BillDes"] = item["BillDes"] + string.Empty;
                            if (item["BillDes"].ToString().Trim().ToLower() == "With GST".ToLower())
                            {
                                row["BillDes"] = "01";
                            }
                            else if (item["BillDes"].ToString().Trim().ToLower() == "Without GST".ToLower())
                            {
                                row["BillDes"] = "02";
                            }
                        }
                        if (item.Table.Columns.Contains("shpbillno"))
                        {
                            row["BillNo"] = item["shpbillno"].ToString();
                        }
                        if (item.Table.Columns.Contains("BillNo"))
                        {
                            row["BillNo"] = item["BillNo"].ToString();
                        }
                        // The shipping or bill date is normalized and stored only when non-empty.
                        string sheetSno = "";
                        if (item.Table.Columns.Contains("shpdate"))
                        {
                            item["shpdate"] = item["shpdate"] + string.Empty;
                            sheetSno = checkDate(item["shpdate"].ToString());
                        }
                        else if (item.Table.Columns.Contains("BillDate"))
                        {
                            item["BillDate"] = item["BillDate"] + string.Empty;
                            sheetSno = checkDate(item["BillDate"].ToString());
                        }
                        if (sheetSno == null)
                        {
                            sheetSno = "";
                        }
                        if (sheetSno != "")
                        {
                            row["BillDate"] = sheetSno;
                        }
                    }
                    row["BillNo"] = row["BillNo"] + string.Empty;
                    // Export sheets record with or without payment in DN_OrgInvNature, from
                    // BillDes or else ExpType, and always set PARTYTYPE to exp. Unmatched text
                    // leaves DN_OrgInvNature unset.
                    if (item.Table.Columns.Contains("BillDes") && tbltype == "exp")
                    {
                        item["BillDes"] = item["BillDes"] + string.Empty;
                        if (item["BillDes"].ToString().Trim().ToLower() == "With GST".ToLower())
                        {
                            row["DN_OrgInvNature"] = "expwp";
                        }
                        else if (item["BillDes"].ToString().Trim().ToLower() == "Without GST".ToLower())
                        {
                            row["DN_OrgInvNature"] = "expwop";
                        }
                        row["PARTYTYPE"] = "exp";
                    }
                    else if (item.Table.Columns.Contains("ExpType") && tbltype == "exp")
                    {
                        item["ExpType"] = item["ExpType"] + string.Empty;
                        if (item["ExpType"].ToString().Trim().ToLower() == "WPAY".ToLower())
                        {
                            row["DN_OrgInvNature"] = "expwp";
                        }
                        else if (item["ExpType"].ToString().Trim().ToLower() == "WOPAY".ToLower())
                        {
                            row["DN_OrgInvNature"] = "expwop";
                        }
                        row["PARTYTYPE"] = "exp";
                    }
                    // In the soft template, an Overseas place of supply or state name marks the
                    // party as export. These column names match POS and STATENAME, set above,
                    // regardless of case.
                    if (softTemp)
                    {
                        if (row["Pos"].ToString().ToLower() == "Overseas".ToLower() || row["statename"].ToString().ToLower() == "Overseas".ToLower())
                        {
                            row["PARTYTYPE"] = "exp";
                        }
                    }
                    // A sheet reverse-charge value replaces the default. When Period parses above
                    // 13 and the cell is blank, b2b gets Y and other types get N. Yes and No in
                    // any case become Y and N, and blank becomes N. Convert.ToInt16 throws if
                    // Period is not numeric.
                    if (item.Table.Columns.Contains("IndRevCharge"))
                    {
                        item["IndRevCharge"] = item["IndRevCharge"] + string.Empty;
                        row["IndRevCharge"] = item["IndRevCharge"].ToString().Trim();
                        if (Convert.ToInt16(Period) > 13)
                        {
                            if (item["IndRevCharge"].ToString() == "")
                            {
                                if (tbltype == "b2b")
                                {
                                    row["IndRevCharge"] = "Y";
                                }
                                else
                                {
                                    row["IndRevCharge"] = "N";
                                }
                            }
                        }
                        if (row["IndRevCharge"].ToString().ToLower() == "Yes".ToLower())
                        {
                            row["IndRevCharge"] = "Y";
                        }
                        if (row["IndRevCharge"].ToString().ToLower() == "No".ToLower())
                        {
                            row["IndRevCharge"] = "N";
                        }
                        if (row["IndRevCharge"].ToString() == "")
                        {
                            row["IndRevCharge"] = "N";
                        }
                    }
                    // imps and impg are always Y, whatever the sheet says.
                    if (tbltype == "imps" || tbltype == "impg")
                    {
                        row["IndRevCharge"] = "Y";
                    }

                    // Any non-empty e-commerce GSTIN sets PARTYTYPE to Regular.
                    if (item.Table.Columns.Contains("GSTINecom"))
                    {
                        item["GSTINecom"] = item["GSTINecom"] + string.Empty;
                        row["GSTINecom"] = item["GSTINecom"].ToString().Trim();
                        if (item["GSTINecom"].ToString().Length > 0)
                        {
                            row["PARTYTYPE"] = "Regular";
                        }
                    }
                    // Values longer than 150 characters (name) or 50 characters (merchant id) are
                    // skipped, leaving the column unset rather than truncated.
                    if (item.Table.Columns.Contains("NameOfecom"))
                    {
                        item["NameOfecom"] = item["NameOfecom"] + string.Empty;
                        if (item["NameOfecom"].ToString().Length <= 150)
                        {
                            row["PERSISTEDVIEW"] = item["NameOfecom"].ToString().Trim();
                        }
                    }
                    if (item.Table.Columns.Contains("MerchantId"))
                    {
                        item["MerchantId"] = item["MerchantId"] + string.Empty;
                        if (item["MerchantId"].ToString().Length <= 50)
                        {
                            row["MerchantId"] = item["MerchantId"].ToString().Trim();
                        }
                    }
                    // Validation runs on the fully built header while PARTYTYPE still holds the
                    // long names; they are mapped to short codes only afterwards.
                    check_voucherValidations(tbltype, vchType1, year, Period, partygstin, intSTARTSR, item, row, SupplyType, onlyImpb2cs, softTemp);


                    // Maps long party type names to codes without regard to case, and any name
                    // containing sez becomes SEZ. For example, "Tax Deductor" becomes TD;
                    // unmatched values stay as they are.
                    if (row["PARTYTYPE"].ToString().ToUpper() == "Casual Taxable Person".ToUpper())
                    {
                        row["PARTYTYPE"] = "CTP";
                    }

                    else if (row["PARTYTYPE"].ToString().ToUpper() == "Input Service Distributor (ISD)".ToUpper())
                    {
                        row["PARTYTYPE"] = "ISD";
                    }

                    else if (row["PARTYTYPE"].ToString().ToUpper() == "Tax Collector".ToUpper())
                    {
                        row["PARTYTYPE"] = "TC";
                    }

                    else if (row["PARTYTYPE"].ToString().ToUpper() == "Tax Deductor".ToUpper())
                    {
                        row["PARTYTYPE"] = "TD";
                    }

                    else if (row["PARTYTYPE"].ToString().ToUpper() == "Consulate or Embassy of Foreign Country".ToUpper())
                    {
                        row["PARTYTYPE"] = "CEFC";
                    }
                    else if (row["PARTYTYPE"].ToString().ToLower().Contains("sez"))
                    {
                        row["PARTYTYPE"] = "SEZ";
                    }
                    else if (row["PARTYTYPE"].ToString().ToLower() == "United Nation Body".ToLower())
                    {
                        row["PARTYTYPE"] = "UNB";
                    }
                    // Every non-empty value is replaced by its trimmed text; DBNull values are
                    // left alone.
                    foreach (DataColumn dc in tblvoucher.Columns)
                    {
                        if (row[dc.ColumnName].ToString() != "")
                        {
                            row[dc.ColumnName] = row[dc.ColumnName] + string.Empty;
                            row[dc.ColumnName] = row[dc.ColumnName].ToString().Trim();
                        }
                    }
                }
                else
                {
                    // Later row of a known document: reuses its id. For CRDRNOTE, the stored
                    // header row is fetched through the voucher view so the VAL total below
                    // updates it. Other types keep a detached row that is never added.
                    dicVouhc.TryGetValue(xx, out intvocuherid);
                    if (vchType1 == "CRDRNOTE")
                    {
                        dvVouchr.RowFilter = "VOUCHER_id = " + intvocuherid.ToString();
                        row = dvVouchr[0].Row;
                    }
                }


                // The ledger row is built only for a document's first row and holds the party side
                // with the invoice value.
                if (!dicVouhcVal.ContainsKey(intvocuherid))
                {
                    ledgerrow["Client_Id"] = codeNo;
                    ledgerrow["FinYear"] = year;
                    ledgerrow["Period"] = Period;
                    ledgerrow["VOUCHER_id"] = intvocuherid.ToString();

                    ledgerrow["BranchId"] = _BranchId.ToString();

                    if (item.Table.Columns.Contains("InvValue"))
                    {
                        ledgerrow["AMOUNT"] = checkDec(item["InvValue"] + "");
                    }
                    if (item.Table.Columns.Contains("RecName"))
                    {
                        ledgerrow["LEDGERNAME"] = item["RecName"].ToString().Trim().Replace("'", "''").Replace("\"", "");
                    }
                    else if (tbltype == "b2c")
                    {
                        ledgerrow["LEDGERNAME"] = "Small Customer Bulk Entry";
                    }
                    else
                    {
                        // Without a receiver name, and outside b2c, the ledger name is the GSTIN,
                        // or the sheet type when there is none. GSTCLASS always holds the GSTIN.
                        ledgerrow["LEDGERNAME"] = gstin1 == "" ? tbltype : gstin1;
                    }
                    ledgerrow["GSTCLASS"] = gstin1;

                    if (extNoteType.Length > 0)
                    {
                        ledgerrow["VOUCHERTYPENAME"] = extNoteType;
                        ledgerrow["VOUCHERTYPENAME_ORG"] = extNoteType;
                    }
                    else
                    {
                        ledgerrow["VOUCHERTYPENAME"] = VOUCHERTYPENAME;
                        ledgerrow["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                    }
                    // Notes post to Sundry Creditors (debit notes) or Sundry Debtors. Other
                    // documents post to Sales Accounts for outward supply and Purchase Account
                    // otherwise.
                    if (extNoteType.Length > 0)
                    {
                        ledgerrow["LEDGERGROUPNAME"] = ledgerrow["VOUCHERTYPENAME"].ToString() == "Debit Note" ? "Sundry Creditors" : "Sundry Debtors";
                    }
                    else
                    {
                        ledgerrow["LEDGERGROUPNAME"] = (SupplyType == "out" ? "Sales Accounts" : "Purchase Account");
                    }
                    // LEDSTATENAME takes part 1 of the state lookup, the same part stored as POS.
                    ledgerrow["LEDSTATENAME"] = statePos[1].ToString();
                    ledgerrow["VOUCHERNUMBER"] = INVNO;
                    ledgerrow["LIST_Id"] = "1";
                    foreach (DataColumn dc in tblledger.Columns)
                    {
                        if (ledgerrow[dc.ColumnName].ToString() != "")
                        {
                            ledgerrow[dc.ColumnName] = ledgerrow[dc.ColumnName] + string.Empty;
                            ledgerrow[dc.ColumnName] = ledgerrow[dc.ColumnName].ToString().Trim();
                        }
                    }
                }
                else
                {
                    // Repeat row: compares it with the first row's stored "value~GSTIN~ledger
                    // name". Values are compared as the text of their checkDec results.
                    string[] values1 = null;
                    string storedVoucherVal = "";
                    dicVouhcVal.TryGetValue(intvocuherid, out storedVoucherVal);
                    values1 = storedVoucherVal.Split('~');
                    if (item.Table.Columns.Contains("InvValue"))
                    {
                        // Outward supply: a different value flags every sheet row with this number
                        // whose date differs from the DATE on row. Each is reported at its sheet
                        // index plus startRow, with 3 more for notes. The document's entries are
                        // then removed through removeoneinvlidenteries.
                        if (SupplyType == "out")
                        {
                            if (checkDec((values1[0] + "")).ToString() != checkDec(item["InvValue"] + "").ToString())
                            {
                                if (item.Table.Columns.Contains("NoteNo"))
                                {
                                    // The filter converts the number column to text so that
                                    // numeric cells compare with INVNO; the apostrophes doubled
                                    // earlier keep the quoted literal valid.
                                    dv1b2b.RowFilter = "convert(isnull(noteno,''),'System.String') = '" + INVNO + "'";
                                    for (int i = 0; i < dv1b2b.Count; i++)
                                    {
                                        if (checkDate(dv1b2b[i]["Notedate"].ToString()) != checkDate(row["DATE"].ToString()))
                                        {
                                            int rowindex = tbl1b2b.Rows.IndexOf(dv1b2b[i].Row);
                                            string msg = "Different Note value entered in same Note no.=" + INVNO;
                                            string Hname = "Note value";
                                            inserterror(vchType1, msg, Hname, (rowindex) + startRow + 3, dv1b2b[i].Row);
                                        }
                                    }
                                }
                                else if (item.Table.Columns.Contains("InvNo"))
                                {
                                    dv1b2b.RowFilter = "convert(isnull(InvNo,''),'System.String')='" + INVNO + "'";
                                    for (int i = 0; i < dv1b2b.Count; i++)
                                    {
                                        if (checkDate(dv1b2b[i]["invdate"].ToString()) != checkDate(row["DATE"].ToString()))
                                        {
                                            int rowindex = tbl1b2b.Rows.IndexOf(dv1b2b[i].Row);
                                            string msg = "Different document value entered in same document no.=" + INVNO;
                                            string Hname = "document value";
                                            inserterror(vchType1, msg, Hname, (rowindex) + startRow, dv1b2b[i].Row);
                                        }
                                    }
                                }
                                else
                                {
                                    string msg = "Different document value entered in same document no.=" + INVNO;
                                    string Hname = "document value";
                                    inserterror(vchType1, msg, Hname, intSTARTSR + startRow, item);
                                }
                                removeoneinvlidenteries(tblvoucher, tblledger, tblinventory, vchType1, INVNO);
                            }
                            // A different GSTIN on the same number (compared without regard to
                            // case) is also an error and removes the document's entries.
                            if (item.Table.Columns.Contains("GSTIN"))
                            {
                                if (values1[1].ToString().Trim().ToLower() != item["GSTIN"].ToString().Trim().ToLower())
                                {
                                    string msg = "Same document no. in different  GSTIN is entered. document no.=" + INVNO;
                                    string Hname = "document";
                                    inserterror(vchType1, msg, Hname, intSTARTSR + startRow, item);
                                    removeoneinvlidenteries(tblvoucher, tblledger, tblinventory, vchType1, INVNO);
                                }
                            }
                        }
                        else
                        {
                            // Inward supply: a value mismatch is an error only when the party also
                            // matches, by exact GSTIN, or by receiver name when there is no GSTIN.
                            // The same number from another party is not reported here.
                            if (item.Table.Columns.Contains("GSTIN") && item["GSTIN"].ToString().Trim() != "")
                            {
                                if (checkDec(values1[0] + "").ToString() != checkDec(item["InvValue"] + "").ToString())
                                {
                                    if (values1[1].ToString() == item["GSTIN"] + "")
                                    {
                                        string msg = "Different document value entered in same document no.=" + INVNO;
                                        string Hname = "document value";
                                        inserterror(vchType1, msg, Hname, intSTARTSR + startRow, item);
                                    }
                                }
                            }
                            else if (item.Table.Columns.Contains("RecName"))
                            {
                                if (checkDec(values1[0] + "").ToString() != checkDec(item["InvValue"] + "").ToString())
                                {
                                    if (values1[2].ToString() == item["RecName"] + "")
                                    {
                                        string msg = "Different document value entered in same document no.=" + INVNO;
                                        string Hname = "document value";
                                        inserterror(vchType1, msg, Hname, intSTARTSR + startRow, item);
                                    }
                                }
                            }
                        }
                    }
                }

                // One inventory line per sheet row, linked to the voucher by id. It starts as
                // goods, with the item name from HSNServ_Name or "Others".
                invyrow["GoodOrService"] = "G";
                invyrow["Client_Id"] = codeNo;
                invyrow["FinYear"] = year;
                invyrow["Period"] = Period;
                invyrow["Voucher_Id"] = intvocuherid.ToString();

                invyrow["BranchId"] = _BranchId.ToString();

                if (extNoteType.Length > 0)
                {
                    invyrow["VOUCHERTYPENAME"] = extNoteType;
                    invyrow["VOUCHERTYPENAME_ORG"] = extNoteType;
                }
                else
                {
                    invyrow["VoucherTypeName"] = VOUCHERTYPENAME;
                    invyrow["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                }
                if (item.Table.Columns.Contains("HSNServ_Name"))
                {
                    invyrow["ItemName"] = item["HSNServ_Name"] + string.Empty;
                }
                else
                {
                    invyrow["ItemName"] = "Others";
                }

                // Reset so no tax values carry over from the previous sheet row.
                igst = 0;
                cgst = 0;
                sgst = 0;
                rate = 0;
                cess = 0;
                INVTAXVALUE = 0;
                igst_avbl = 0;
                cgst_avbl = 0;
                sgst_avbl = 0;
                // Soft template: separate IGST, CGST and SGST rates and amounts are read directly,
                // and these columns must exist. DiffValue, when present, replaces InvTaxValue as
                // the taxable amount.
                if (softTemp && !onlyImpb2cs)
                {
                    if (item.Table.Columns.Contains("InvTaxValue"))
                    {
                        invyrow["Amount"] = checkDec(item["InvTaxValue"] + "");
                    }
                    if (item.Table.Columns.Contains("DiffValue"))
                    {
                        invyrow["Amount"] = checkDec(item["DiffValue"] + "");
                    }
                    igst = checkDec(item["IGST_Rate"] + "");
                    cgst = checkDec(item["CGST_Rate"] + "");
                    sgst = checkDec(item["SGST_Rate"] + "");
                    cess = checkDec(item["Cess_Amt"] + "");

                    igst_avbl = checkDec(item["IGST_Amt"] + "");
                    cgst_avbl = checkDec(item["CGST_Amt"] + "");
                    sgst_avbl = checkDec(item["SGST_Amt"] + "");
                    cess = checkDec(item["Cess_Amt"] + "");

                    // For Without GST rows, the tax amounts become zero while the rates are kept.
                    if (item.Table.Columns.Contains("BillDes"))
                    {
                        if (item["BillDes"].ToString().ToLower() == "Without GST".ToLower())
                        {
                            cess = 0;
                            sgst_avbl = 0;
                            cgst_avbl = 0;
                            igst_avbl = 0;
                        }
                    }


                    if (item.Table.Columns.Contains("Qty"))
                    {
                        invyrow["QuantityValue"] = checkDec(item["Qty"] + "");
                    }
                    if (item.Table.Columns.Contains("Unit"))
                    {
                        item["Unit"] = item["Unit"] + string.Empty;
                        item["Unit"] = item["Unit"].ToString().Trim();

                    }
                    // Period "13" skips the unit lookup but still validates the rates.
                    if (Period != "13")
                    {
                        // With automatic HSN on, a non-empty unit must match the unit list. No
                        // match is an error for outward rows, and for inward rows unless the
                        // eligibility is an input-service value.
                        if (_isNotAutoHSN == 0 && item.Table.Columns.Contains("Unit"))
                        {
                            if (item["Unit"].ToString().Trim() != "")
                            {
                                string unt_name = GetUnitValueByText(unt_xl, item["Unit"] + "");
                                invyrow["QuantityUnit"] = unt_name;
                                if (unt_name == "")
                                {
                                    if (SupplyType == "out")
                                    {
                                        inserterror(vchType1, "Please enter correct Unit", "Unit", intSTARTSR + startRow, item);
                                    }
                                    else if (item.Table.Columns.Contains("eligibilitytype"))
                                    {
                                        if (item["eligibilitytype"].ToString().Trim().ToLower() != "Input Services".ToLower() && item["eligibilitytype"].ToString().Trim().ToLower() != "Inputs Service".ToLower())
                                        {
                                            inserterror(vchType1, "Please enter correct Unit", "Unit", intSTARTSR + startRow, item);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                bool found = true;
                                item["HSN"] = item["HSN"] + string.Empty;
                                if (item["HSN"].ToString().ToUpper() == "S")
                                {
                                    found = false;
                                }
                                string rslt = "";
                                string val1 = "";
                                if (_isNotAutoHSN == 1)
                                {
                                    found = false;
                                }
                                if (found && item["HSN"].ToString() != "")
                                {
                                    val1 = System.Text.RegularExpressions.Regex.Replace((item["HSN"] + ""), regexAmount, "");
                                    if (val1.Trim().Length > 0)
                                    {
                                        rslt = ishsncodevalid(year, val1.Trim());
                                    }
                                    if (rslt.Length > 0)
                                    {
                                        if (rslt.Split('~')[1].ToString().ToUpper() == "S")
                                        {
                                            found = false;
                                        }
                                    }
                                }
                            }
                        }
                        // isRateFound is given 1 for IGST and 0 for CGST and SGST; a false result
                        // is an error.
                        if (!isRateFound(igst, 1))
                        {
                            inserterror(vchType1, "Please enter correct IGST Rate", "IGST Rate", intSTARTSR + startRow, item);
                        }
                        if (!isRateFound(cgst, 0))
                        {
                            inserterror(vchType1, "Please enter correct CGST Rate", "CGST Rate", intSTARTSR + startRow, item);
                        }
                        if (!isRateFound(sgst, 0))
                        {
                            inserterror(vchType1, "Please enter correct SGST Rate", "SGST Rate", intSTARTSR + startRow, item);
                        }



                    }
                    else
                    {

                        if (!isRateFound(igst, 1))
                        {
                            inserterror(vchType1, "Please enter correct IGST Rate", "IGST Rate", intSTARTSR + startRow, item);
                        }
                        if (!isRateFound(cgst, 0))
                        {
                            inserterror(vchType1, "Please enter correct CGST Rate", "CGST Rate", intSTARTSR + startRow, item);
                        }
                        if (!isRateFound(sgst, 0))
                        {
                            inserterror(vchType1, "Please enter correct SGST Rate", "SGST Rate", intSTARTSR + startRow, item);
                        }
                    }
                    // Rates are stored with three decimals and amounts with two, e.g. 9 gives
                    // "9.000" and 180.5 gives "180.50".
                    invyrow["IGST_Rate"] = igst.ToString("0.000");
                    invyrow["IGST_Amt"] = igst_avbl.ToString("0.00");
                    invyrow["CGST_Rate"] = cgst.ToString("0.000");
                    invyrow["CGST_Amt"] = cgst_avbl.ToString("0.00");
                    invyrow["SGST_Rate"] = sgst.ToString("0.000");
                    invyrow["SGST_Amt"] = sgst_avbl.ToString("0.00");
                    invyrow["Cess_Amt"] = cess.ToString("0.00");
                    invyrow["ItemHSN"] = item["HSN"] + string.Empty;
                    // An HSN of G or S marks goods or service and clears the item code. The item
                    // name is then set from HSNServ_Name in every case, so that column must exist.
                    if (item["HSN"].ToString().ToUpper() == "G" || item["HSN"].ToString().ToUpper() == "S")
                    {
                        invyrow["GoodOrService"] = item["HSN"].ToString();
                        invyrow["ItemName"] = "";
                        invyrow["ItemHSN"] = "";
                    }
                    invyrow["ItemName"] = item["HSNServ_Name"].ToString();
                    string v = "";
                    // With automatic HSN on and Period not 13, the code is stripped with
                    // regexAmount and checked. The second "~" part of a valid result sets goods or
                    // service; an empty result is an error.
                    if (_isNotAutoHSN == 0 && Period != "13")
                    {
                        invyrow["ItemHSN"] = invyrow["ItemHSN"] + string.Empty;
                        if (invyrow["ItemHSN"].ToString() != "")
                        {
                            invyrow["ItemHSN"] = System.Text.RegularExpressions.Regex.Replace((invyrow["ItemHSN"] + ""), regexAmount, "");
                            v = ishsncodevalid(year, invyrow["ItemHSN"].ToString());
                            if (v.Length > 0)
                            {
                                invyrow["GoodOrService"] = v.Split('~')[1];
                            }
                            else
                            {
                                inserterror(vchType1, "Please enter correct HSN. Only 4,6 and 8 digit HSN are allowed", "HSN", intSTARTSR + startRow, item);
                            }
                        }
                    }
                    // When _isGSTR4 is 0, a non-empty eligibility must be one of the listed
                    // spellings, in any case, or it is an error. Known spellings are then mapped
                    // to Input, Capital (goods), Input Service (service) or Ineligible.
                    if (_isGSTR4 == 0)
                    {
                        if (item.Table.Columns.Contains("eligibilitytype"))
                        {
                            if (item["eligibilitytype"].ToString() != "")
                            {
                                if (item["eligibilitytype"].ToString().Trim().ToLower() != "Input".ToLower() && item["eligibilitytype"].ToString().Trim().ToLower() != "Inputs".ToLower() && item["eligibilitytype"].ToString().Trim().ToLower() != "Capital Good".ToLower()
                                    && item["eligibilitytype"].ToString().Trim().ToLower() != "Capital Goods".ToLower() && item["eligibilitytype"].ToString().Trim().ToLower() != "Input Service".ToLower()
                                    && item["eligibilitytype"].ToString().Trim().ToLower() != "Input Services".ToLower() && item["eligibilitytype"].ToString().Trim().ToLower() != "Ineligible".ToLower()
                                    && item["eligibilitytype"].ToString().Trim().ToLower() != "none".ToLower() && item["eligibilitytype"].ToString().Trim().ToLower() != "Inputs Service".ToLower())
                                {
                                    inserterror(vchType1, "Please enter correct Eligibility of ITC", "Eligibility of ITC", intSTARTSR + startRow, item);
                                }
                            }
                            else
                            {
                                // A blank eligibility on an inward row from _Year 2020 on defaults
                                // to Input, with the full tax amounts as available credit. _Year
                                // is the class field, not the year argument.
                                if (Convert.ToInt16(_Year) >= 2020 && SupplyType == "in")
                                {
                                    invyrow["EligibilityType"] = "Input";
                                    invyrow["IGSTAvbl"] = igst_avbl.ToString("0.00");
                                    invyrow["CGSTAvbl"] = cgst_avbl.ToString("0.00");
                                    invyrow["SGSTAvbl"] = sgst_avbl.ToString("0.00");
                                    invyrow["CESSAvbl"] = cess.ToString("0.00");

                                    invyrow["EligibilityType"] = "Input";
                                }
                            }
                            if (item["eligibilitytype"].ToString().Trim().ToLower() == "Inputs".ToLower())
                            {
                                invyrow["EligibilityType"] = "Input";
                            }
                            if (item["eligibilitytype"].ToString().Trim().ToLower() == "Capital Goods".ToLower() || item["eligibilitytype"].ToString().Trim().ToLower() == "Capital Good".ToLower())
                            {
                                invyrow["EligibilityType"] = "Capital";
                                invyrow["GoodOrService"] = "G";
                            }
                            if (item["eligibilitytype"].ToString().Trim().ToLower() == "Input Services".ToLower() || item["eligibilitytype"].ToString().Trim().ToLower() == "Input Service".ToLower() || item["eligibilitytype"].ToString().Trim().ToLower() == "Inputs Service".ToLower())
                            {
                                invyrow["EligibilityType"] = "Input Service";
                                invyrow["GoodOrService"] = "S";
                            }
                            if (item["eligibilitytype"].ToString().Trim().ToLower() == "Ineligible".ToLower())
                            {
                                invyrow["EligibilityType"] = "Ineligible";
                            }
                            if (item["eligibilitytype"].ToString().Trim().ToLower() == "none".ToLower())
                            {
                                invyrow["EligibilityType"] = "Ineligible";
                            }
                        }
                        else if (SupplyType == "in")
                        {
                            // Without an eligibility column, inward rows default to Input with
                            // full credit.
                            invyrow["EligibilityType"] = "Input";
                            invyrow["IGSTAvbl"] = igst_avbl.ToString("0.00");
                            invyrow["CGSTAvbl"] = cgst_avbl.ToString("0.00");
                            invyrow["SGSTAvbl"] = sgst_avbl.ToString("0.00");
                            invyrow["CESSAvbl"] = cess.ToString("0.00");
                        }
                    }

                    // Inward rows before _Year 2020 take available credit from the sheet columns.
                    // Claiming IGST or CGST credit above zero while the matching tax amount is
                    // zero is an error. Outward rows set available credit equal to the tax
                    // amounts.
                    if (SupplyType == "in")
                    {
                        if (Convert.ToInt16(_Year) < 2020)
                        {
                            if (item.Table.Columns.Contains("igstavbl"))
                            {
                                invyrow["IGSTAvbl"] = checkDec(item["igstavbl"] + "").ToString("0.00");
                            }
                            if (item.Table.Columns.Contains("cgstavbl"))
                            {
                                invyrow["CGSTAvbl"] = checkDec(item["cgstavbl"] + "").ToString("0.00");

                            }
                            if (item.Table.Columns.Contains("sgstavbl"))
                            {
                                invyrow["SGSTAvbl"] = checkDec(item["sgstavbl"] + "").ToString("0.00");

                            }
                            if (item.Table.Columns.Contains("cessavbl"))
                            {
                                invyrow["CESSAvbl"] = checkDec(item["cessavbl"] + "").ToString("0.00");

                            }
                        }
                        if (item.Table.Columns.Contains("igstavbl") && igst_avbl == 0)
                        {
                            if (checkDec(item["igstavbl"] + "") > 0)
                            {
                                inserterror(vchType1, "IGST available is not allowed in case of intra state supply", "IGST available", intSTARTSR + startRow);
                            }
                        }
                        if (item.Table.Columns.Contains("cgstavbl") && cgst_avbl == 0)
                        {
                            if (checkDec(item["cgstavbl"] + "") > 0)
                            {
                                inserterror(vchType1, "CGST & SGST available is not allowed in case of inter state supply", "IGST available", intSTARTSR + startRow);
                            }
                        }
                    }
                    else
                    {
                        invyrow["IGSTAvbl"] = igst_avbl.ToString("0.00");
                        invyrow["CGSTAvbl"] = cgst_avbl.ToString("0.00");
                        invyrow["SGSTAvbl"] = sgst_avbl.ToString("0.00");
                        invyrow["CESSAvbl"] = cess.ToString("0.00");
                    }
                    // Recognized item types keep their sheet text, Exempt and Exempted become
                    // Exempted, and anything else is blanked.
                    if (item.Table.Columns.Contains("ItemType"))
                    {

                        string itmetypee = "";
                        if (item["ItemType"] != null)
                        {
                            itmetypee = item["ItemType"].ToString().Trim();
                        }
                        if (itmetypee.ToLower() != "taxable".ToLower() && itmetypee.ToLower() != "Nil Rated".ToLower() && itmetypee.ToLower() != "Non-Gst".ToLower() && itmetypee.ToLower() != "Exempted".ToLower())
                        {
                            invyrow["txtype"] = "";
                        }
                        else
                        {
                            invyrow["txtype"] = itmetypee;
                        }
                        if (itmetypee.ToLower() == "Exempt".ToLower() || itmetypee.ToLower() == "Exempted".ToLower())
                        {
                            invyrow["txtype"] = "Exempted";
                        }
                    }
                    // With no type, a positive rate total makes the line Taxable (e.g. 0 + 9 + 9 =
                    // 18), and a zero total makes it Nil Rated. Tax rates for an inward
                    // composition dealer are an error.
                    if (invyrow["txtype"].ToString().Trim() == "")
                    {
                        if ((igst + cgst + sgst) > 0)
                        {
                            if (item.Table.Columns.Contains("Reccat"))
                            {
                                if (item["Reccat"].ToString().ToLower() == "Composition".ToLower())
                                {
                                    if (SupplyType == "in")
                                    {
                                        inserterror(vchType1, "Tax amount not allowed if dealer type is composition.", "Tax amount", intSTARTSR + startRow, item);
                                    }
                                }
                            }
                            invyrow["txtype"] = "Taxable";
                        }
                        else
                        {
                            invyrow["txtype"] = "Nil Rated";
                        }
                    }
                    // For CRDRNOTE sheets, unless this flag or isRemoveInvlidRow is set, the
                    // header VAL accumulates each line: taxes plus taxable amount plus current
                    // VAL. For example, from VAL 0, Amount 100 and IGST 18 give 118; a second line
                    // of 50 with IGST 9 gives 177.
                    if (!isAmazonEcom)
                    {
                        if (vchType1 == "CRDRNOTE")
                        {
                            decimal ddtval = 0;
                            if (!isRemoveInvlidRow)
                            {
                                ddtval = igst_avbl + cgst_avbl + sgst_avbl + cess + checkDec(invyrow["Amount"] + "") + checkDec(row["VAL"] + "");
                                row["VAL"] = ddtval.ToString("0.00");
                            }
                        }
                    }
                }
                // Single-rate layout (not the soft template, or onlyImpb2cs set): the taxable
                // value and tax amounts come from optional columns, and the one Rate is split into
                // either an IGST rate or CGST and SGST rates.
                if (!softTemp || onlyImpb2cs)
                {
                    if (item.Table.Columns.Contains("rate"))
                    {
                        invyrow["Rate"] = checkDec(item["rate"] + "");
                    }
                    if (item.Table.Columns.Contains("InvTaxValue"))
                    {
                        invyrow["Amount"] = checkDec(item["InvTaxValue"] + "");
                    }
                    if (item.Table.Columns.Contains("rate"))
                    {
                        rate = checkDec(item["Rate"] + "");
                    }
                    if (item.Table.Columns.Contains("InvTaxValue"))
                    {
                        INVTAXVALUE = checkDec(item["InvTaxValue"] + "");
                    }
                    if (item.Table.Columns.Contains("IGST_Amt"))
                    {
                        igst_avbl = checkDec(item["IGST_Amt"] + "");

                    }

                    if (item.Table.Columns.Contains("CGST_Amt"))
                    {
                        cgst_avbl = checkDec(item["CGST_Amt"] + "");

                    }

                    if (item.Table.Columns.Contains("SGST_Amt"))
                    {
                        sgst_avbl = checkDec(item["SGST_Amt"] + "");

                    }
                    if (item.Table.Columns.Contains("Cess_Amt"))
                    {
                        cess = checkDec(item["Cess_Amt"] + "");

                    }
                    // The rate is validated except when Period is 13.
                    if (Period != "13")
                    {
                        if (!isRateFound(rate, 1))
                        {
                            inserterror(vchType1, "Please enter correct Rate", "Rate", intSTARTSR + startRow, item);
                        }
                    }

                    // A non-zero IGST amount means the whole rate is IGST. Otherwise the rate is
                    // halved between CGST and SGST and the IGST amount is zeroed. For example,
                    // rate 18 with IGST 180 gives 18/0/0; with IGST 0 it gives 0/9/9.
                    if (igst_avbl != 0)
                    {
                        igst = rate;
                        sgst = 0;
                        cgst = sgst;
                    }
                    else
                    {
                        cgst = rate / 2;
                        sgst = rate / 2;
                        igst_avbl = 0;
                        igst = igst_avbl;
                    }
                    // An IGST rate with both CGST and SGST amounts filled is an error.
                    if (igst > 0 && (cgst_avbl != 0 && sgst_avbl != 0))
                    {
                        inserterror(vchType1, "Please enter correct cgst or sgst value", "cgst or sgst", intSTARTSR + startRow, item);
                    }
                    else if (cgst > 0 && igst_avbl != 0)
                    {
                        inserterror(vchType1, "Please enter correct igst value", "igst", intSTARTSR + startRow, item);
                    }


                    invyrow["IGST_Rate"] = igst.ToString("0.000");
                    invyrow["IGST_Amt"] = igst_avbl.ToString("0.00");
                    invyrow["CGST_Rate"] = cgst.ToString("0.000");
                    invyrow["CGST_Amt"] = cgst_avbl.ToString("0.00");
                    invyrow["SGST_Rate"] = sgst.ToString("0.000");
                    invyrow["SGST_Amt"] = sgst_avbl.ToString("0.00");
                    invyrow["Cess_Amt"] = cess.ToString("0.00");
                    // imps lines are services; all other sheets are goods.
                    if (tbltype == "imps")
                    {
                        invyrow["GoodOrService"] = "S";
                    }
                    else
                    {
                        invyrow["GoodOrService"] = "G";
                    }

                    // Negative taxable or tax amounts are errors for every sheet type except b2c.
                    if (tbltype != "b2c")
                    {

                        if (INVTAXVALUE < 0)
                        {
                            inserterror(vchType1, "Enter Correct taxable value", "taxable value", intSTARTSR + startRow, item);
                        }
                        if (igst_avbl < 0)
                        {
                            inserterror(vchType1, "Enter Correct IGST Amount", "IGST Amount", intSTARTSR + startRow, item);
                        }
                        if (cgst_avbl < 0)
                        {
                            inserterror(vchType1, "Enter Correct CGST Amount", "CGST Amount", intSTARTSR + startRow, item);
                        }
                        if (sgst_avbl < 0)
                        {
                            inserterror(vchType1, "Enter Correct SGST Amount", "SGST Amount", intSTARTSR + startRow, item);
                        }
                        if (cess < 0)
                        {
                            inserterror(vchType1, "Enter Correct Cess Amount", "Cess Amount", intSTARTSR + startRow, item);
                        }
                    }

                    // Without-payment exports have their tax amounts zeroed, so the tax fields are
                    // written again below, replacing the values stored above.
                    if (item.Table.Columns.Contains("ExpType"))
                    {
                        if (item["ExpType"].ToString().ToLower() == "WOPAY".ToLower())
                        {
                            cess = 0;
                            sgst_avbl = 0;
                            cgst_avbl = 0;
                            igst_avbl = 0;
                        }
                    }
                    invyrow["IGST_Rate"] = igst.ToString("0.000");
                    invyrow["IGST_Amt"] = igst_avbl.ToString("0.00");
                    invyrow["CGST_Rate"] = cgst.ToString("0.000");
                    invyrow["CGST_Amt"] = cgst_avbl.ToString("0.00");
                    invyrow["SGST_Rate"] = sgst.ToString("0.000");
                    invyrow["SGST_Amt"] = sgst_avbl.ToString("0.00");
                    invyrow["Cess_Amt"] = cess.ToString("0.00");

                    // Inward rows take available credit from the sheet columns when present;
                    // outward rows use the tax amounts.
                    if (SupplyType == "in")
                    {
                        if (item.Table.Columns.Contains("igstavbl"))
                        {
                            invyrow["IGSTAvbl"] = checkDec(item["igstavbl"] + "").ToString("0.00");
                        }
                        if (item.Table.Columns.Contains("cgstavbl"))
                        {
                            invyrow["CGSTAvbl"] = checkDec(item["cgstavbl"] + "").ToString("0.00");
                        }
                        if (item.Table.Columns.Contains("sgstavbl"))
                        {
                            invyrow["SGSTAvbl"] = checkDec(item["sgstavbl"] + "").ToString("0.00");
                        }
                        if (item.Table.Columns.Contains("cessavbl"))
                        {
                            invyrow["CESSAvbl"] = checkDec(item["cessavbl"] + "").ToString("0.00");
                        }
                    }
                    else
                    {
                        invyrow["IGSTAvbl"] = igst_avbl.ToString("0.00");
                        invyrow["CGSTAvbl"] = cgst_avbl.ToString("0.00");
                        invyrow["SGSTAvbl"] = sgst_avbl.ToString("0.00");
                        invyrow["CESSAvbl"] = cess.ToString("0.00");
                    }

                    // The type follows the rate. SEZ or deemed receiver categories and the
                    // "97-Other Territory" place of supply then force Taxable.
                    if (rate > 0)
                    {
                        invyrow["txtype"] = "Taxable";
                    }
                    else
                    {
                        invyrow["txtype"] = "Nil Rated";
                    }

                    if (item.Table.Columns.Contains("Reccat"))
                    {
                        if (item["Reccat"].ToString().ToLower().Contains("sez"))
                        {
                            invyrow["txtype"] = "Taxable";
                        }
                        if (item["Reccat"].ToString().ToLower().Contains("deemed"))
                        {
                            invyrow["txtype"] = "Taxable";
                        }
                    }
                    if (item.Table.Columns.Contains("Pos"))
                    {
                        if (item["Pos"].ToString().ToLower() == "97-Other Territory".ToLower())
                        {
                            invyrow["txtype"] = "Taxable";
                        }
                    }
                }
                // Applies to both layouts: item names longer than 250 characters are an error.
                if (invyrow["ItemName"].ToString().Length > 250)
                {
                    inserterror(vchType1, "Enter correct Goods/Service Description", "Goods/Service Description", intSTARTSR + startRow, item);
                }

                // Same trimming as for the header and ledger rows.
                foreach (DataColumn dc in tblinventory.Columns)
                {
                    if (invyrow[dc.ColumnName].ToString() != "")
                    {
                        invyrow[dc.ColumnName] = invyrow[dc.ColumnName] + string.Empty;
                        invyrow[dc.ColumnName] = invyrow[dc.ColumnName].ToString().Trim();
                    }
                }
                // Logs each row's error state, using the same row number as the error messages.
                writeinlog(path1, "isErrorExists " + isErrorExists + " " + (intSTARTSR + startRow) + " at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + System.Environment.NewLine);
                // A non-empty Error cell already in the sheet row also blocks the row.
                if (!isErrorExists)
                {
                    if (item.Table.Columns.Contains("Error"))
                    {
                        if ((item["Error"] + string.Empty).Trim().Length > 0)
                        {
                            isErrorExists = true;
                        }
                    }
                }
                // The header, ledger row and dictionary entries are added together, and only for a
                // document's first accepted row. If that row fails, the next row with the same key
                // is treated as a first row and gets a new id.
                if (!dicVouhcVal.ContainsKey(intvocuherid) && !isErrorExists)
                {
                    dicVouhc.Add(xx, intvocuherid);
                    tblvoucher.Rows.Add(row);
                    dicVouhcVal.Add(intvocuherid, ledgerrow["AMOUNT"] + "~" + ledgerrow["GSTCLASS"] + "~" + ledgerrow["LEDGERNAME"]);
                    tblledger.Rows.Add(ledgerrow);
                    writeinlog(path1, "In voucher and ledger table row inserted of no.  " + (intSTARTSR + startRow) + " at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + System.Environment.NewLine);
                }
                // The inventory line is added for every accepted row, whether the document is new
                // or repeated.
                if (!isErrorExists)
                {
                    tblinventory.Rows.Add(invyrow);
                    writeinlog(path1, "In inventory table row inserted of no.  " + (intSTARTSR + startRow) + " at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + System.Environment.NewLine);

                }

                // One space is written and flushed after each row, so the response keeps sending
                // output while the import runs.
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();
                // Both counters advance for every row, including rejected ones, so generated
                // numbers and reported row numbers follow the sheet position.
                intSTART++;
                intSTARTSR++;
            }
        }
        #endregion
    }
}
