/*
 * Turns the rows of one amendment sheet into voucher rows in tblvoucher and inventory rows in
 * tblinventory, checking each field and reporting problems through inserterror.
 * fillvoucher_inv_amd walks tbl1b2b once. Rows whose document key repeats share one voucher, found
 * through a dictionary that lives for the call, while each error-free row adds its own inventory
 * line. State names and codes come from getsatePos or, in the soft template, from the sheet's own
 * StateName and POS text. The fields ExtraParm, _periodEndDate, _isGSTR4, _isNotAutoHSN, isGSTR6
 * and isErrorExists steer validation, and tax amounts are either read from the sheet or derived
 * from one rate split into IGST or CGST plus SGST.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Web.UI;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        /// <summary>
        /// Fills tblvoucher and tblinventory in place and returns nothing. tbltype selects the
        /// sheet kind (cdnr, cdnur, b2b, b2cs, b2cl, exp, b2bur, imps, impg and exempcmp are the
        /// values tested). SupplyType is compared with "in" and "out". Period is converted to a
        /// number in several checks, so it must be numeric text. softTemp switches between the soft
        /// template's columns and the standard ones, and also moves some error reports from tbltype
        /// + "a" to sheetname.
        /// </summary>
        public void fillvoucher_inv_amd(DataTable tbl1b2b, DataTable tblvoucher, DataTable tblinventory, string VOUCHERTYPENAME, string tbltype, string codeNo, string year, string Period, string SupplyType, string partygstin, bool softTemp, string sheetname)
        {
            // Log files go under the application's BrineVik/Format/log folder, which is created on
            // first use so the log write below has a folder to write into.
            string logDir = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }
            // One log file name per codeNo, Period and year, so imports for the same return period
            // share a file. The start line names the amendment sheet as tbltype plus "a", for
            // example cdnra for tbltype cdnr.
            string logFile = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/log_" + codeNo + "_" + Period + "_" + year + ".txt");
            writeinlog(logFile, "Process start for  " + tbltype + "a at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + Environment.NewLine);
            long voucherId = 0L;
            long maxVoucherId = 0L;
            long noteSerial = 1L;
            long rowSerial = 1L;
            long errorRowNo = 0L;
            string docNo = string.Empty;
            string noteType = string.Empty;
            string docDate = string.Empty;
            // The tax figures are declared once for the whole loop and reassigned for each row.
            // The standard branch zeroes all of them before it reads a row.
            decimal taxableValue = default(decimal);
            decimal rate = default(decimal);
            decimal igstRate = default(decimal);
            decimal cgstRate = default(decimal);
            decimal sgstRate = default(decimal);
            decimal igstAmt = default(decimal);
            decimal cgstAmt = default(decimal);
            decimal sgstAmt = default(decimal);
            decimal cessAmt = default(decimal);
            string gstStateCode;
            string gstStateName;
            // The party's state code is the first two characters of partygstin; a GSTIN starting
            // with the digits 27 gives code 27, and its name comes from getgststatenamebycode. A
            // value of two characters or fewer leaves both code and name empty.
            if (partygstin.Length > 2)
            {
                gstStateCode = partygstin.ToString().Substring(0, 2);
                gstStateName = getgststatenamebycode(gstStateCode, year);
            }
            else
            {
                gstStateCode = string.Empty;
                gstStateName = string.Empty;
            }
            // voucherId and noteSerial start one past the current voucher count. For every new
            // voucher, voucherId is later replaced by maxVoucherId + 1, while noteSerial keeps
            // numbering any note numbers generated below.
            voucherId = tblvoucher.Rows.Count + 1;
            noteSerial = tblvoucher.Rows.Count + 1;
            if (noteSerial == 0L)
            {
                noteSerial = 1L;
            }
            // isErrorExists is a class field shared with the error recording. It is cleared again
            // at the top of each row, and the adds at the end of the loop test it.
            isErrorExists = false;
            // Number of heading rows above the data in the source sheet: 2 for the ClearTax layout
            // and 4 otherwise. Adding it to a data position gives the spreadsheet row shown in
            // error messages; the third data row of a standard sheet is reported as 3 + 4 = 7.
            int headerRows = 0;
            if (ExtraParm == "ClearTax")
            {
                headerRows = 2;
            }
            else
            {
                headerRows = 4;
            }
            // Maps each document key built below to its voucher id. Later rows for the same
            // document then become extra inventory lines of the first voucher instead of new
            // vouchers. The map is filled only during this call, so keys are never matched against
            // vouchers already stored in tblvoucher.
            Dictionary<string, long> voucherKeys = new Dictionary<string, long>();
            // Compute returns DBNull on an empty table, whose text is empty, so TryParse fails and
            // maxVoucherId stays 0, making the first new voucher id 1. With an existing maximum of
            // 57, the next new voucher gets 58.
            long.TryParse(tblvoucher.Compute("MAX(VOUCHER_Id)", "").ToString(), out maxVoucherId);
            foreach (DataRow row1b2b in tbl1b2b.Rows)
            {
                // Cleared for each row, so the add decisions at the end of the loop reflect only
                // the checks made for this row.
                isErrorExists = false;
                // Note sheets read NoteNo and other sheets read InvNo. When the column is absent,
                // a number is generated as tbltype-serial/three-letter month/year from its third
                // character; tbltype cdnr, serial 3 and year 2023 give cdnr-3/, the month prefix,
                // then /23. Notes use noteSerial, which starts after the existing voucher count,
                // while invoices use rowSerial, which starts at 1.
                if (tbltype == "cdnr" || tbltype == "cdnur")
                {
                    if (row1b2b.Table.Columns.Contains("NoteNo"))
                    {
                        docNo = row1b2b["NoteNo"].ToString().Trim();
                    }
                    else
                    {
                        docNo = tbltype + "-" + noteSerial.ToString() + "/" + getmontName_short(Convert.ToInt32(Period)).Substring(0, 3) + "/" + year.Substring(2);
                    }
                }
                else if (row1b2b.Table.Columns.Contains("InvNo"))
                {
                    docNo = Convert.ToString(row1b2b["InvNo"]).Trim();
                }
                else
                {
                    docNo = tbltype + "-" + rowSerial.ToString() + "/" + getmontName_short(Convert.ToInt32(Period)).Substring(0, 3) + "/" + year.Substring(2);
                }
                // Both rows are created for every source row. The voucher row is filled and added
                // only when the document key is new, and either row is added only if this row
                // raised no error.
                DataRow voucherRow = tblvoucher.NewRow();
                DataRow inventoryRow = tblinventory.NewRow();
                string gstin = string.Empty;
                if (row1b2b.Table.Columns.Contains("GSTIN"))
                {
                    gstin = row1b2b["GSTIN"].ToString().Trim();
                }
                // The GSTIN is uppercased and every character outside 0-9 and A-Z is removed, so "
                // 27abc-de " becomes "27ABCDE". An absent GSTIN column leaves it empty, which
                // skips the GSTIN checks further down.
                if (gstin.Length > 0)
                {
                    gstin = gstin.Trim().ToUpper();
                    string pattern = "[^0-9A-Z]";
                    gstin = Regex.Replace(gstin, pattern, "");
                    gstin = gstin.Replace("'", "");
                }
                // getsatePos returns '~'-separated fields. The standard branch reads them as POS
                // code, POS name, state code and state name (indexes 0 to 3). Index 1 is read here
                // on every row, so the result must have at least two parts. Each part is trimmed
                // before use.
                string[] stateInfo = getsatePos(tbltype, row1b2b, SupplyType, gstStateCode, softTemp, false, year, gstStateName, gstin).Split('~');
                for (int i = 0; i < stateInfo.Length; i++)
                {
                    stateInfo[i] = stateInfo[i].ToString().Trim();
                }
                // When a POS name is present, it is looked up by name. getgststatebyName yields
                // name~code, which is written back so that stateInfo[1] holds the name and
                // stateInfo[0] the code. If the lookup gives fewer than two parts, the values from
                // getsatePos are kept.
                if (stateInfo[1].ToString() != "")
                {
                    string[] stateParts = getgststatebyName(stateInfo[1], year).Split('~');
                    if (stateParts.Length > 1)
                    {
                        stateInfo[1] = stateParts[0];
                        stateInfo[0] = stateParts[1];
                    }
                }
                // A blank document number is reported only for these sheet types; b2cs, b2bur, the
                // import sheets and exempcmp may have no number. A generated number is never
                // blank, so this fires only when the NoteNo or InvNo cell is empty.
                if (docNo.Trim() == "" && (tbltype == "cdnr" || tbltype == "cdnur" || tbltype == "b2b" || tbltype == "b2cl" || tbltype == "exp"))
                {
                    string message = "Invoice No. cannot be blank";
                    string tableColumnName = "Invoice No.";
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        tableColumnName = "Note No.";
                        message = "Note No. cannot be blank";
                    }
                    inserterror(tbltype + "a", message, tableColumnName, errorRowNo, row1b2b);
                }
                // The key is a filter-like text used only as a dictionary key. A credit note gives
                // nt_num='CN-5' and ntty in ('C'), and an invoice gives inum='INV-1' and
                // VoucherType='Sales'. Two source rows share a voucher exactly when their key
                // texts are equal.
                string voucherKey = string.Empty;
                if (tbltype == "cdnr" || tbltype == "cdnur")
                {
                    // Note type text is matched after trimming and uppercasing. C, CR or CREDIT
                    // NOTE give Credit Note, and D, DR or DEBIT NOTE give Debit Note. Any other
                    // text leaves noteType empty, and the key falls back to the note number alone.
                    // Note sheets must have a NoteType column.
                    noteType = string.Empty;
                    if (row1b2b["NoteType"].ToString().Trim().ToUpper() == "C")
                    {
                        noteType = "Credit Note";
                    }
                    if (row1b2b["NoteType"].ToString().Trim().ToUpper() == "CR")
                    {
                        noteType = "Credit Note";
                    }
                    if (row1b2b["NoteType"].ToString().Trim().ToUpper() == "D")
                    {
                        noteType = "Debit Note";
                    }
                    if (row1b2b["NoteType"].ToString().Trim().ToUpper() == "DR")
                    {
                        noteType = "Debit Note";
                    }
                    if (row1b2b["NoteType"].ToString().Trim().ToUpper() == "Credit Note".ToUpper())
                    {
                        noteType = "Credit Note";
                    }
                    if (row1b2b["NoteType"].ToString().Trim().ToUpper() == "Debit Note".ToUpper())
                    {
                        noteType = "Debit Note";
                    }
                    if (noteType == "Credit Note")
                    {
                        voucherKey = "nt_num='" + docNo + "' and ntty in ('C')";
                    }
                    if (noteType == "Debit Note")
                    {
                        voucherKey = "nt_num='" + docNo + "' and ntty in ('D')";
                    }
                    if (voucherKey == "")
                    {
                        voucherKey = "nt_num='" + docNo + "'";
                    }
                    // An empty NoteType is reported and keyed by the note number only, the same
                    // key an unrecognised type already produced above.
                    if (row1b2b["NoteType"].ToString() == "")
                    {
                        inserterror(tbltype + "a", "Document Type cannot be blank in Note No.=" + docNo, "Document Type", errorRowNo, row1b2b);
                        voucherKey = "nt_num='" + docNo + "'";
                    }
                }
                else
                {
                    voucherKey = "inum='" + docNo + "' and VoucherType='" + VOUCHERTYPENAME + "'";
                }
                // For inward b2b and impg rows the supplier GSTIN joins the key, so equal invoice
                // numbers from different suppliers stay separate vouchers; this uses the raw gstin
                // cell, not the cleaned value. For b2bur, when _isGSTR4 is 0 and Period is at most
                // 13, the receiver name joins the key instead.
                if (SupplyType == "in")
                {
                    if (tbltype == "b2b" || tbltype == "impg")
                    {
                        voucherKey = voucherKey + " and GSTIN='" + row1b2b["gstin"].ToString().Trim() + "'";
                    }
                    if (_isGSTR4 == 0 && tbltype == "b2bur" && Convert.ToInt16(Period) <= 13)
                    {
                        voucherKey = voucherKey + " and RecName='" + row1b2b["recname"].ToString() + "'";
                    }
                }
                if (!voucherKeys.ContainsKey(voucherKey))
                {
                    // Ids continue from the highest id already in tblvoucher, so existing vouchers
                    // keep their ids. maxVoucherId advances even if this row later fails
                    // validation and is not added, and that id is then left unused.
                    maxVoucherId++;
                    voucherId = maxVoucherId;
                    voucherRow["codeno"] = codeNo;
                    voucherRow["finyear"] = year;
                    voucherRow["period"] = Period;
                    voucherRow["supplytype"] = SupplyType;
                    voucherRow["VOUCHER_Id"] = voucherId.ToString();
                    voucherRow["GSTIN"] = gstin;
                    // docDate is checkDate's result for NoteDate on note sheets and InvDate
                    // otherwise. A missing column leaves it empty, so the default date further
                    // down is used.
                    docDate = string.Empty;
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        if (row1b2b.Table.Columns.Contains("NoteDate"))
                        {
                            docDate = checkDate(row1b2b["NoteDate"]?.ToString());
                        }
                    }
                    else if (row1b2b.Table.Columns.Contains("InvDate"))
                    {
                        docDate = checkDate(row1b2b["InvDate"]?.ToString());
                    }
                    // errorRowNo is the spreadsheet row used in this voucher's error messages.
                    // ClearTax rows carry their own RowIndex, so RowIndex 10 is reported as 12;
                    // other layouts use the running position, so the fifth row is reported as 5 +
                    // 4 = 9. The ClearTax path needs a numeric RowIndex column.
                    errorRowNo = 0L;
                    if (ExtraParm == "ClearTax")
                    {
                        errorRowNo = Convert.ToInt64(row1b2b["RowIndex"].ToString());
                        errorRowNo += headerRows;
                    }
                    else
                    {
                        errorRowNo = rowSerial + headerRows;
                    }
                    // b2cs amendments take their date from the original year and month. The year
                    // text must be longer than four characters (such as 2022-23) and the month at
                    // least three. January to March fall in the next calendar year, so 2022-23
                    // with February gives 01-Feb-2023 and with April gives 01-Apr-2022. Any other
                    // input leaves docDate as read above.
                    if (tbltype == "b2cs")
                    {
                        if (row1b2b["OrgFyear"].ToString() == "")
                        {
                            inserterror(tbltype + "a", "Please enter orignal F.Y.", "orignal F.Y.", errorRowNo, row1b2b);
                        }
                        if (row1b2b["OrgMonth"].ToString() == "")
                        {
                            inserterror(tbltype + "a", "Please enter orignal Month", "orignal Month", errorRowNo, row1b2b);
                        }
                        string orgYear = row1b2b["OrgFyear"].ToString();
                        string orgMonth = row1b2b["OrgMonth"].ToString();
                        string orgDate = "";
                        if (orgYear.Length > 4 && orgMonth.Length >= 3)
                        {
                            orgYear = orgYear.Substring(0, 4);
                            orgMonth = orgMonth.Substring(0, 3);
                            if (orgMonth.ToUpper().Trim() == "JAN".ToUpper() || orgMonth.ToUpper().Trim() == "FEB".ToUpper() || orgMonth.ToUpper().Trim() == "MAR".ToUpper())
                            {
                                orgDate = "01-" + orgMonth + "-" + (Convert.ToInt16(orgYear) + 1).ToString();
                            }
                            else
                            {
                                orgDate = "01-" + orgMonth + "-" + orgYear;
                            }

                            docDate = orgDate;
                        }
                    }
                    // In the ClearTax layout, OrgMonth holds slash-separated text. Two parts are
                    // month and year (02/2023); three or more are read as day, month and year,
                    // with the year cut to four characters. A month of 01, 02 or 03 moves the year
                    // back by one, so 02/2023 stores month 02 and year 2022. A single part leaves
                    // both fields unset.
                    if (ExtraParm == "ClearTax")
                    {
                        errorRowNo = Convert.ToInt64(row1b2b["RowIndex"].ToString());
                        errorRowNo += headerRows;
                        if (row1b2b["OrgMonth"].ToString() == "")
                        {
                            inserterror(tbltype + "a", "Please enter orignal Month", "orignal Month", errorRowNo, row1b2b);
                        }
                        else
                        {
                            string[] orgMonthParts = row1b2b["OrgMonth"].ToString().Split('/');
                            if (orgMonthParts.Length == 2)
                            {
                                voucherRow["OrgMonth"] = orgMonthParts[0];
                                voucherRow["OrgFyear"] = orgMonthParts[1];
                            }
                            else if (orgMonthParts.Length > 2)
                            {
                                voucherRow["OrgMonth"] = orgMonthParts[1];
                                voucherRow["OrgFyear"] = orgMonthParts[2].Substring(0, 4);
                            }
                            if (voucherRow["OrgMonth"].ToString() == "01" || voucherRow["OrgMonth"].ToString() == "02" || voucherRow["OrgMonth"].ToString() == "03")
                            {
                                voucherRow["OrgFyear"] = Convert.ToInt32(voucherRow["OrgFyear"]) - 1;
                            }
                        }
                    }
                    // A missing date falls back to getdefdateamd. Only note sheets report the
                    // blank as an error; other sheets take the default silently.
                    if (docDate == null || docDate == "")
                    {
                        if (tbltype == "cdnr" || tbltype == "cdnur")
                        {
                            inserterror(tbltype + "a", "Note/refund voucher date cannot be blank", "Note/refund voucher date", errorRowNo, row1b2b);
                        }
                        docDate = getdefdateamd(Period, year, row1b2b);
                    }
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        voucherRow["nt_dt"] = docDate;
                    }
                    else
                    {
                        voucherRow["idt"] = docDate;
                    }
                    // The date must be convertible by Convert.ToDateTime and may not fall after
                    // _periodEndDate. A later date is reported but is still stored in the row.
                    if (Convert.ToDateTime(docDate) > _periodEndDate)
                    {
                        inserterror(tbltype + "a", "Enter correct Date", "Date", errorRowNo, row1b2b);
                    }
                    // In the soft template, state and POS come from the sheet. Text containing '-'
                    // is cut at the first '-', and the leading part is treated as a state code and
                    // turned into a name. getgststatebyName then gives name~code for
                    // STATENAME/StateCode and POS/Pos_code. A name the lookup does not know leaves
                    // those cells unset, which the blank Pos check below reports.
                    if (softTemp)
                    {
                        string stateInfoByName = "";
                        string stateText = row1b2b["StateName"].ToString().Trim();
                        if (stateText.Contains("-"))
                        {
                            stateText = getgststatenamebycode(stateText.Split('-')[0], year);
                        }
                        stateInfoByName = getgststatebyName(stateText, year);
                        if (stateInfoByName.Length > 0)
                        {
                            voucherRow["STATENAME"] = stateInfoByName.Split('~')[0];
                            voucherRow["StateCode"] = stateInfoByName.Split('~')[1];
                        }
                        stateText = row1b2b["POS"].ToString().Trim();
                        if (stateText.Contains("-"))
                        {
                            stateText = getgststatenamebycode(stateText.Split('-')[0], year);
                        }
                        stateInfoByName = getgststatebyName(stateText, year);
                        if (stateInfoByName.Length > 0)
                        {
                            voucherRow["POS"] = stateInfoByName.Split('~')[0];
                            voucherRow["Pos_code"] = stateInfoByName.Split('~')[1];
                        }
                    }
                    else
                    {
                        // The standard template takes all four values from stateInfo, including
                        // any correction made by the name lookup above.
                        voucherRow["Pos_code"] = stateInfo[0].ToString();
                        voucherRow["Pos"] = stateInfo[1].ToString();
                        voucherRow["StateCode"] = stateInfo[2].ToString();
                        voucherRow["STATENAME"] = stateInfo[3].ToString();
                    }
                    if (voucherRow["Pos"].ToString() == "")
                    {
                        inserterror(tbltype + "a", "Pos cannot be blank", "Pos", errorRowNo, row1b2b);
                    }
                    // For notes, the original document fields are copied from whichever of
                    // OrgInum, Orgidt, org_nt_num and org_nt_dt exist. When
                    // isCheckValidationOrgInvoice holds for this year and period, blanks are
                    // errors, and a blank date is replaced by getdefdateamd and stored. docDate is
                    // reused as a scratch value from here on, because the document's own date is
                    // already in nt_dt or idt.
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        if (isCheckValidationOrgInvoice(year, Period))
                        {
                            if (row1b2b.Table.Columns.Contains("OrgInum"))
                            {
                                voucherRow["OrgInum"] = row1b2b["OrgInum"]?.ToString() + "";
                                if (voucherRow["OrgInum"].ToString() == "")
                                {
                                    inserterror(tbltype + "a", "Orignal invoice/advance receipt no. cannot be blank", "invoice/advance receipt no.", errorRowNo, row1b2b);
                                }
                            }
                            if (row1b2b.Table.Columns.Contains("Orgidt"))
                            {
                                docDate = "";
                                docDate = checkDate(row1b2b["Orgidt"]?.ToString() + "");
                                if (docDate == null || docDate == "")
                                {
                                    inserterror(tbltype + "a", "Orignal invoice/advance receipt date cannot be blank", "invoice/advance receipt date", errorRowNo, row1b2b);
                                    docDate = getdefdateamd(Period, year, row1b2b);
                                }
                                voucherRow["Orgidt"] = docDate;
                            }
                            if (row1b2b.Table.Columns.Contains("org_nt_num"))
                            {
                                voucherRow["org_nt_num"] = row1b2b["org_nt_num"]?.ToString() + "";
                                if (voucherRow["org_nt_num"].ToString() == "")
                                {
                                    inserterror(tbltype + "a", "Orignal Note no. cannot be blank", "Orignal Note no.", errorRowNo, row1b2b);
                                }
                            }
                            if (row1b2b.Table.Columns.Contains("org_nt_dt"))
                            {
                                docDate = "";
                                docDate = checkDate(row1b2b["org_nt_dt"]?.ToString() + "");
                                if (docDate == null || docDate == "")
                                {
                                    inserterror(tbltype + "a", "Orignal Note date cannot be blank", "Orignal Note date", errorRowNo, row1b2b);
                                    docDate = getdefdateamd(Period, year, row1b2b);
                                }
                                voucherRow["org_nt_dt"] = docDate;
                            }
                        }
                        else
                        {
                            // Without that validation, values are copied as found. A blank date
                            // puts the default only into docDate, so the row's date cell stays
                            // unset.
                            if (row1b2b.Table.Columns.Contains("org_nt_num"))
                            {
                                voucherRow["org_nt_num"] = row1b2b["org_nt_num"]?.ToString() + "";
                            }
                            if (row1b2b.Table.Columns.Contains("org_nt_dt"))
                            {
                                docDate = "";
                                docDate = checkDate(row1b2b["org_nt_dt"]?.ToString() + "");
                                if (docDate == null || docDate == "")
                                {
                                    docDate = getdefdateamd(Period, year, row1b2b);
                                }
                                else
                                {
                                    voucherRow["org_nt_dt"] = docDate;
                                }
                            }
                            if (row1b2b.Table.Columns.Contains("OrgInum"))
                            {
                                voucherRow["OrgInum"] = row1b2b["OrgInum"]?.ToString() + "";
                            }
                            if (row1b2b.Table.Columns.Contains("Orgidt"))
                            {
                                docDate = "";
                                docDate = checkDate(row1b2b["Orgidt"]?.ToString() + "");
                                if (docDate == null || docDate == "")
                                {
                                    docDate = getdefdateamd(Period, year, row1b2b);
                                }
                                else
                                {
                                    voucherRow["Orgidt"] = docDate;
                                }
                            }
                        }
                    }
                    else if (isCheckValidationOrgInvoice(year, Period))
                    {
                        if (row1b2b.Table.Columns.Contains("OrgInum"))
                        {
                            voucherRow["OrgInum"] = row1b2b["OrgInum"]?.ToString() + "";
                            if (voucherRow["OrgInum"].ToString() == "" && SupplyType == "out")
                            {
                                inserterror(tbltype + "a", "Orignal invoice/advance receipt no. cannot be blank", "invoice/advance receipt no.", errorRowNo, row1b2b);
                            }
                        }
                        if (row1b2b.Table.Columns.Contains("Orgidt"))
                        {
                            docDate = "";
                            docDate = checkDate(row1b2b["Orgidt"]?.ToString() + "");
                            if (docDate == null || docDate == "")
                            {
                                inserterror(tbltype + "a", "Orignal invoice/advance receipt date cannot be blank", "invoice/advance receipt date", errorRowNo, row1b2b);
                                docDate = getdefdateamd(Period, year, row1b2b);
                            }
                            voucherRow["Orgidt"] = docDate;
                        }
                    }
                    else
                    {
                        if (row1b2b.Table.Columns.Contains("OrgInum"))
                        {
                            voucherRow["OrgInum"] = row1b2b["OrgInum"]?.ToString() + "";
                        }
                        if (row1b2b.Table.Columns.Contains("Orgidt"))
                        {
                            docDate = "";
                            docDate = checkDate(row1b2b["Orgidt"]?.ToString() + "");
                            if (docDate == null || docDate == "")
                            {
                                docDate = getdefdateamd(Period, year, row1b2b);
                            }
                            else
                            {
                                voucherRow["Orgidt"] = docDate;
                            }
                        }
                    }
                    // UR_Type becomes invNature. EXPWP and EXPWOP turn the voucher into an
                    // overseas export: state and POS become Overseas with code 99, invNature
                    // becomes EXP, and ExportType is 01 for EXPWP or 02 for EXPWOP, replacing the
                    // state values set above. An empty UR_Type is reported at the running row
                    // position rather than errorRowNo.
                    if (row1b2b.Table.Columns.Contains("UR_Type"))
                    {
                        // Writing the text back stores an empty string in place of DBNull in the
                        // source row, so later comparisons on the cell work on text.
                        row1b2b["UR_Type"] = row1b2b["UR_Type"]?.ToString() ?? "";
                        voucherRow["invNature"] = row1b2b["UR_Type"].ToString();
                        if (row1b2b["UR_Type"].ToString() == "EXPWP" || row1b2b["UR_Type"].ToString() == "EXPWOP")
                        {
                            voucherRow["STATENAME"] = "Overseas";
                            voucherRow["StateCode"] = "99";
                            voucherRow["Pos_code"] = "99";
                            voucherRow["POS"] = "Overseas";
                            voucherRow["invNature"] = "EXP";
                            if (row1b2b["UR_Type"].ToString() == "EXPWP")
                            {
                                voucherRow["ExportType"] = "01";
                            }
                            else
                            {
                                voucherRow["ExportType"] = "02";
                            }
                        }
                        if (row1b2b["UR_Type"].ToString().Trim() == "")
                        {
                            inserterror(tbltype + "a", "Please enter UR Type in " + tbltype + "a sheet. Note No.=" + docNo, "UR Type", rowSerial + headerRows, row1b2b);
                        }
                    }
                    // Note vouchers use the resolved Credit Note or Debit Note as VoucherType.
                    // ntty stores the uppercased NoteType with CR and DR shortened to C and D; any
                    // other text, including the full words, is stored uppercased as written.
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        voucherRow["VoucherType"] = noteType;
                        string noteTypeCode = "";
                        row1b2b["NoteType"] = row1b2b["NoteType"]?.ToString() ?? "";
                        noteTypeCode = row1b2b["NoteType"].ToString().Trim().ToUpper();
                        if (noteTypeCode == "CR")
                        {
                            noteTypeCode = "C";
                        }
                        if (noteTypeCode == "DR")
                        {
                            noteTypeCode = "D";
                        }
                        voucherRow["ntty"] = noteTypeCode;
                    }
                    else
                    {
                        voucherRow["VoucherType"] = VOUCHERTYPENAME;
                    }
                    // The type tag marks every row from this method as an amendment of
                    // VOUCHERTYPENAME, so Sales becomes Sales_amd. The inventory rows get the same
                    // tag.
                    voucherRow["type"] = VOUCHERTYPENAME + "_amd";
                    // The receiver name is copied when the column exists. Otherwise b2cs gets a
                    // fixed bulk-entry name, rows without a GSTIN get the sheet type as their
                    // name, and rows with a GSTIN get an empty name.
                    if (row1b2b.Table.Columns.Contains("recname"))
                    {
                        voucherRow["recname"] = row1b2b["recname"].ToString();
                    }
                    else
                    {
                        if (tbltype == "b2cs")
                        {
                            voucherRow["recname"] = "Small Customer Bulk Entry";
                        }
                        else
                        {
                            voucherRow["recname"] = ((gstin == "") ? tbltype : "");
                        }
                    }
                    voucherRow["GSTIN"] = gstin;
                    // A document number longer than 16 characters is reported; a shorter one must
                    // also pass isvalidvno. Both checks come after the number has already been
                    // used in the key.
                    if (docNo.Length > 16)
                    {
                        inserterror(tbltype + "a", "enter correct invoice no. =" + docNo, "invoice no.", errorRowNo, row1b2b);
                    }
                    else if (!isvalidvno(docNo))
                    {
                        inserterror(tbltype + "a", "enter correct invoice no. =" + docNo + " special character or wrong format", "invoice no.", errorRowNo, row1b2b);
                    }
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        voucherRow["nt_num"] = docNo;
                    }
                    else
                    {
                        voucherRow["inum"] = docNo;
                    }
                    // An empty GSTIN skips these checks. A GSTIN whose length is not exactly 15 is
                    // reported with its value, and one of 15 characters must pass isvalidGSTIN,
                    // with the message taken from strGstinMsg.
                    if (gstin.Length > 0)
                    {
                        if (gstin.Length > 15 || gstin.Length < 15)
                        {
                            inserterror(tbltype + "a", "Enter correct GSTIN =" + gstin, "GSTIN", errorRowNo, row1b2b);
                        }
                        else if (!isvalidGSTIN(gstin))
                        {
                            inserterror(tbltype + "a", strGstinMsg, "GSTIN", errorRowNo, row1b2b);
                        }
                    }
                    // A negative invoice value is reported except on b2cs or when CheckXLinvvalue
                    // is set. Zero is accepted.
                    if (row1b2b.Table.Columns.Contains("InvValue"))
                    {
                        voucherRow["InvValue"] = checkDec(row1b2b["InvValue"].ToString());
                    }
                    if (tbltype != "b2cs" && checkDec(voucherRow["InvValue"].ToString()) < decimal.Zero && !CheckXLinvvalue)
                    {
                        inserterror(tbltype + "a", "Enter Correct invoice value", "invoice value", errorRowNo, row1b2b);
                    }
                    // A missing GSTIN on b2b and cdnr is an error only in the standard template.
                    // Blank document numbers here are reported under tbltype + "a" in the standard
                    // template and under sheetname in the soft one.
                    if (tbltype == "b2b" || tbltype == "cdnr")
                    {
                        if (!softTemp && gstin.Length == 0)
                        {
                            inserterror(tbltype + "a", "Enter GSTIN", "GSTIN", errorRowNo, row1b2b);
                        }
                        if (docNo.Length == 0)
                        {
                            if (tbltype == "cdnr")
                            {
                                if (!softTemp)
                                {
                                    inserterror(tbltype + "a", "Note No. cannot be blank", "Note no.", errorRowNo, row1b2b);
                                }
                                else
                                {
                                    inserterror(sheetname, "Note No. cannot be blank", "Note no.", errorRowNo, row1b2b);
                                }
                            }
                            else if (!softTemp)
                            {
                                inserterror(tbltype + "a", "Invoice No. cannot be blank", "invoice no.", errorRowNo, row1b2b);
                            }
                            else
                            {
                                inserterror(sheetname, "Invoice No. cannot be blank", "invoice no.", errorRowNo, row1b2b);
                            }
                        }
                    }
                    // exp and b2cl also require a document number, always reported under the
                    // amendment sheet name.
                    if ((tbltype == "exp" || tbltype == "b2cl") && docNo.Length == 0)
                    {
                        inserterror(tbltype + "a", "Invoice No. cannot be blank", "invoice no.", errorRowNo, row1b2b);
                    }
                    // The reverse-charge flag ends as Y, N or empty. When Period is above 12,
                    // blank input becomes Y for b2b and N otherwise; in other periods it becomes
                    // N. Yes and No in any case become Y and N. Any other text, such as a
                    // lowercase y, is cleared and reported.
                    if (row1b2b.Table.Columns.Contains("IndRevCharge"))
                    {
                        row1b2b["IndRevCharge"] = row1b2b["IndRevCharge"]?.ToString() ?? "";
                        voucherRow["IndRevCharge"] = row1b2b["IndRevCharge"].ToString().Trim();
                        if (Convert.ToInt16(Period) > 12 && row1b2b["IndRevCharge"].ToString() == "")
                        {
                            if (tbltype == "b2b")
                            {
                                voucherRow["IndRevCharge"] = "Y";
                            }
                            else
                            {
                                voucherRow["IndRevCharge"] = "N";
                            }
                        }
                        else if (row1b2b["IndRevCharge"].ToString() == "")
                        {
                            voucherRow["IndRevCharge"] = "N";
                        }
                        if (voucherRow["IndRevCharge"].ToString().ToLower() == "Yes".ToLower())
                        {
                            voucherRow["IndRevCharge"] = "Y";
                        }
                        if (voucherRow["IndRevCharge"].ToString().ToLower() == "No".ToLower())
                        {
                            voucherRow["IndRevCharge"] = "N";
                        }
                        if (voucherRow["IndRevCharge"].ToString() != "Y" && voucherRow["IndRevCharge"].ToString() != "N")
                        {
                            voucherRow["IndRevCharge"] = "";
                            if (!softTemp)
                            {
                                inserterror(tbltype + "a", "Enter Correct Reverse Charge only in Y/N", "Reverse Charge", errorRowNo, row1b2b);
                            }
                            else
                            {
                                inserterror(sheetname, "Enter Correct Reverse Charge only in Y/N", "Reverse Charge", errorRowNo, row1b2b);
                            }
                        }
                    }
                    // Import sheets are always marked reverse charge, whatever the sheet says.
                    if (tbltype == "imps" || tbltype == "impg")
                    {
                        voucherRow["IndRevCharge"] = "Y";
                    }
                    // A non-empty e-commerce GSTIN sets Reccat to Regular, which the Reccat column
                    // below may still change. Only values longer than 15 characters are rejected
                    // and cleared. Without the column, the cell is DBNull and passes the length
                    // check.
                    if (row1b2b.Table.Columns.Contains("GSTINecom"))
                    {
                        row1b2b["GSTINecom"] = row1b2b["GSTINecom"]?.ToString() ?? "";
                        voucherRow["GSTINecom"] = row1b2b["GSTINecom"].ToString().Trim();
                        if (row1b2b["GSTINecom"].ToString().Length > 0)
                        {
                            voucherRow["Reccat"] = "Regular";
                        }
                    }
                    if (voucherRow["GSTINecom"].ToString().Length > 15)
                    {
                        if (!softTemp)
                        {
                            inserterror(tbltype + "a", "Enter Correct Ecommerce GSTIN", "Ecommerce GSTIN", errorRowNo, row1b2b);
                        }
                        if (softTemp)
                        {
                            inserterror(sheetname, "Enter Correct Ecommerce GSTIN", "Ecommerce GSTIN", errorRowNo, row1b2b);
                        }
                        voucherRow["GSTINecom"] = "";
                    }
                    // Reason text that already contains '-' is kept as written. The listed
                    // reasons, matched ignoring case and outer spaces, get their numeric prefix,
                    // so post sale discount becomes 02-Post Sale Discount. Any other non-empty
                    // text becomes 07-Others, and empty text leaves rsn unset.
                    if (row1b2b.Table.Columns.Contains("ReasonNote"))
                    {
                        row1b2b["ReasonNote"] = row1b2b["ReasonNote"]?.ToString() ?? "";
                        if (row1b2b["ReasonNote"].ToString() != "")
                        {
                            if (row1b2b["ReasonNote"].ToString().Contains("-"))
                            {
                                voucherRow["rsn"] = row1b2b["ReasonNote"].ToString();
                            }
                            else if (row1b2b["ReasonNote"].ToString().Trim().ToLower() == ("Sales Return").Trim().ToLower())
                            {
                                voucherRow["rsn"] = "01-Sales Return";
                            }
                            else if (row1b2b["ReasonNote"].ToString().Trim().ToLower() == ("Post Sale Discount").Trim().ToLower())
                            {
                                voucherRow["rsn"] = "02-Post Sale Discount";
                            }
                            else if (row1b2b["ReasonNote"].ToString().Trim().ToLower() == ("Deficiency in services").Trim().ToLower())
                            {
                                voucherRow["rsn"] = "03-Deficiency in services";
                            }
                            else if (row1b2b["ReasonNote"].ToString().Trim().ToLower() == ("Correction in Invoice").Trim().ToLower())
                            {
                                voucherRow["rsn"] = "04-Correction in Invoice";
                            }
                            else if (row1b2b["ReasonNote"].ToString().Trim().ToLower() == ("Change in POS").Trim().ToLower())
                            {
                                voucherRow["rsn"] = "05-Change in POS";
                            }
                            else if (row1b2b["ReasonNote"].ToString().Trim().ToLower() == ("Finalization of Provisional assessment").Trim().ToLower())
                            {
                                voucherRow["rsn"] = "06-Finalization of Provisional assessment";
                            }
                            else if (row1b2b["ReasonNote"].ToString().Trim().ToLower() == ("Others").Trim().ToLower())
                            {
                                voucherRow["rsn"] = "07-Others";
                            }
                            else
                            {
                                voucherRow["rsn"] = "07-Others";
                            }
                        }
                    }
                    if (row1b2b.Table.Columns.Contains("PreGST"))
                    {
                        voucherRow["PreGST"] = row1b2b["PreGST"]?.ToString() ?? "";
                    }
                    // Category text is matched by substring in the order deemed, sez, regular,
                    // then the intra-state IGST text, and the first match wins; a text containing
                    // both deemed and sez becomes EOU. Deemed and SEZ rows need a POS. SEZ gets
                    // ExportType 01 only for the exact text SEZ supplies with payment, and 02 for
                    // any other SEZ text. Unmatched text is an error in the standard template and
                    // becomes Regular in the soft one.
                    if (row1b2b.Table.Columns.Contains("Reccat"))
                    {
                        voucherRow["Reccat"] = row1b2b["Reccat"].ToString();
                        if (row1b2b["Reccat"].ToString().ToLower().Contains("deemed"))
                        {
                            voucherRow["Reccat"] = "EOU";
                            if (voucherRow["Pos"].ToString() == "")
                            {
                                if (!softTemp)
                                {
                                    inserterror(tbltype + "a", "Enter POS", "POS", errorRowNo, row1b2b);
                                }
                                else
                                {
                                    inserterror(sheetname, "Enter POS", "POS", errorRowNo, row1b2b);
                                }
                            }
                        }
                        else if (row1b2b["Reccat"].ToString().ToLower().Contains("sez"))
                        {
                            voucherRow["Reccat"] = "SEZ";
                            if (row1b2b["Reccat"].ToString().ToLower() == "SEZ supplies with payment".ToLower())
                            {
                                voucherRow["ExportType"] = "01";
                            }
                            else
                            {
                                voucherRow["ExportType"] = "02";
                            }
                            if (voucherRow["Pos"].ToString() == "")
                            {
                                if (!softTemp)
                                {
                                    inserterror(tbltype + "a", "Enter POS", "POS", errorRowNo, row1b2b);
                                }
                                else
                                {
                                    inserterror(sheetname, "Enter POS", "POS", errorRowNo, row1b2b);
                                }
                            }
                        }
                        else if (row1b2b["Reccat"].ToString().ToLower().Contains("regular"))
                        {
                            voucherRow["Reccat"] = "Regular";
                        }
                        else if (row1b2b["Reccat"].ToString().ToLower().Contains("Intra-State supplies attracting IGST".ToLower()))
                        {
                            voucherRow["Reccat"] = "Regular";
                        }
                        else
                        {
                            voucherRow["Reccat"] = "";
                            if (!softTemp)
                            {
                                inserterror(tbltype + "a", "Enter correct invoice type", "invoice type", errorRowNo, row1b2b);
                            }
                            else
                            {
                                voucherRow["Reccat"] = "Regular";
                            }
                        }
                    }
                    else if (voucherRow["Pos"].ToString() == "")
                    {
                        inserterror(tbltype + "a", "Pos cannot be blank", "POS", errorRowNo, row1b2b);
                    }
                    // A category still empty at this point defaults to Regular, and exempcmp
                    // always ends as Composition whatever was read.
                    voucherRow["Reccat"] = voucherRow["Reccat"]?.ToString() ?? "";
                    if (voucherRow["Reccat"].ToString().Length == 0)
                    {
                        voucherRow["Reccat"] = "Regular";
                    }
                    if (tbltype == "exempcmp")
                    {
                        voucherRow["Reccat"] = "Composition";
                    }
                    // A PortCode column marks shipping-bill data. For outward rows, the standard
                    // template sets ExportType from ExpType (WPAY gives 01, anything else 02), and
                    // the soft template sets it from BillDes (With GST gives 01, Without GST gives
                    // 02, anything else empty). The standard template needs the ExpType, shpbillno
                    // and shpdate columns whenever PortCode exists.
                    if (row1b2b.Table.Columns.Contains("PortCode"))
                    {
                        voucherRow["PortCode"] = row1b2b["PortCode"].ToString();
                        if (SupplyType == "out")
                        {
                            if (!softTemp)
                            {
                                if (row1b2b["ExpType"].ToString() == "WPAY")
                                {
                                    voucherRow["ExportType"] = "01";
                                }
                                else
                                {
                                    voucherRow["ExportType"] = "02";
                                }
                            }
                            else if (row1b2b.Table.Columns.Contains("BillDes"))
                            {
                                row1b2b["BillDes"] = row1b2b["BillDes"]?.ToString() ?? "";
                                if (row1b2b["BillDes"].ToString().Trim().ToLower() == "With GST".ToLower())
                                {
                                    voucherRow["ExportType"] = "01";
                                }
                                else if (row1b2b["BillDes"].ToString().Trim().ToLower() == "Without GST".ToLower())
                                {
                                    voucherRow["ExportType"] = "02";
                                }
                                else
                                {
                                    voucherRow["ExportType"] = "";
                                }
                            }
                        }
                        // The bill number comes from shpbillno in the standard template and from
                        // BillNo in the soft one.
                        if (!softTemp)
                        {
                            voucherRow["BillNo"] = row1b2b["shpbillno"].ToString();
                        }
                        if (softTemp && row1b2b.Table.Columns.Contains("BillNo"))
                        {
                            voucherRow["BillNo"] = row1b2b["BillNo"].ToString();
                        }
                        string billDate = "";
                        if (!softTemp)
                        {
                            row1b2b["shpdate"] = row1b2b["shpdate"]?.ToString() ?? "";
                            billDate = checkDate(row1b2b["shpdate"].ToString());
                        }
                        else if (row1b2b.Table.Columns.Contains("BillDate"))
                        {
                            row1b2b["BillDate"] = row1b2b["BillDate"]?.ToString() ?? "";
                            billDate = checkDate(row1b2b["BillDate"].ToString());
                        }
                        // A bill date that checkDate leaves empty is an error only for impg. For
                        // other sheets, BillDate simply stays unset.
                        if (billDate == null || billDate == "")
                        {
                            if (tbltype == "impg")
                            {
                                inserterror(tbltype + "a", "Shipping bill date cannot be blank", "Shipping bill date", errorRowNo, row1b2b);
                            }
                        }
                        else
                        {
                            voucherRow["BillDate"] = billDate;
                        }
                    }
                    // For inward rows, the SEZ texts in Reccat set ExportType after the port-code
                    // step, so they take precedence over it.
                    if (SupplyType == "in" && row1b2b.Table.Columns.Contains("Reccat"))
                    {
                        if (row1b2b["Reccat"].ToString().ToLower().Contains("SEZ supplies with payment".ToLower()))
                        {
                            voucherRow["ExportType"] = "01";
                        }
                        if (row1b2b["Reccat"].ToString().ToLower().Contains("SEZ supplies without payment".ToLower()))
                        {
                            voucherRow["ExportType"] = "02";
                        }
                    }
                    // Nature records the sheet kind: credit and debit notes map to b2b or b2c by
                    // registered or unregistered party, and every other sheet uses tbltype itself.
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        if (tbltype == "cdnr")
                        {
                            voucherRow["Nature"] = "b2b";
                        }
                        if (tbltype == "cdnur")
                        {
                            voucherRow["Nature"] = "b2c";
                        }
                    }
                    else
                    {
                        voucherRow["Nature"] = tbltype;
                    }
                    // The soft template's OrgInvNo and OrgInvDate replace any OrgInum and Orgidt
                    // set above. Blanks are reported under sheetname, and a blank date is replaced
                    // by getdefdateamd.
                    if (softTemp)
                    {
                        if (row1b2b.Table.Columns.Contains("OrgInvNo"))
                        {
                            voucherRow["OrgInum"] = row1b2b["OrgInvNo"]?.ToString() + "";
                            if (voucherRow["OrgInum"].ToString() == "")
                            {
                                inserterror(sheetname, "Orignal invoice/advance receipt no. cannot be blank", "invoice/advance receipt no.", errorRowNo, row1b2b);
                            }
                        }
                        if (row1b2b.Table.Columns.Contains("OrgInvDate"))
                        {
                            docDate = "";
                            docDate = checkDate(row1b2b["OrgInvDate"]?.ToString() + "");
                            if (docDate == null || docDate == "")
                            {
                                inserterror(sheetname, "Orignal invoice/advance receipt date cannot be blank", "invoice/advance receipt date", errorRowNo, row1b2b);
                                docDate = getdefdateamd(Period, year, row1b2b);
                            }
                            voucherRow["Orgidt"] = docDate;
                        }
                    }

                    // Every non-empty voucher value is rewritten as its trimmed text. DBNull and
                    // empty cells are skipped, so they keep their state.
                    foreach (DataColumn column in tblvoucher.Columns)
                    {
                        if (voucherRow[column.ColumnName].ToString() != "")
                        {
                            voucherRow[column.ColumnName] = voucherRow[column.ColumnName]?.ToString() ?? "";
                            voucherRow[column.ColumnName] = voucherRow[column.ColumnName].ToString().Trim();
                        }
                    }
                }
                else
                {
                    // A repeated key reuses the first voucher's id. The freshly created voucherRow
                    // is never filled or added, and this source row contributes only an inventory
                    // line.
                    voucherKeys.TryGetValue(voucherKey, out voucherId);
                }
                // The soft template reads rates and amounts as given in the sheet and computes
                // none of them. It needs the IGST, CGST and SGST rate and amount columns,
                // Cess_Amt, Qty, HSN and HSNServ_Name.
                if (softTemp)
                {
                    if (row1b2b.Table.Columns.Contains("InvTaxValue"))
                    {
                        taxableValue = checkDec(row1b2b["InvTaxValue"]?.ToString() + "");
                    }
                    igstRate = checkDec(row1b2b["IGST_Rate"]?.ToString() + "");
                    cgstRate = checkDec(row1b2b["CGST_Rate"]?.ToString() + "");
                    sgstRate = checkDec(row1b2b["SGST_Rate"]?.ToString() + "");
                    cessAmt = checkDec(row1b2b["Cess_Amt"]?.ToString() + "");
                    igstAmt = checkDec(row1b2b["IGST_Amt"]?.ToString() + "");
                    cgstAmt = checkDec(row1b2b["CGST_Amt"]?.ToString() + "");
                    sgstAmt = checkDec(row1b2b["SGST_Amt"]?.ToString() + "");
                    cessAmt = checkDec(row1b2b["Cess_Amt"]?.ToString() + "");
                    // BillDes Without GST, in any case, zeroes every tax amount but keeps the
                    // rates, so the txtype step below can still mark the line Taxable.
                    if (row1b2b.Table.Columns.Contains("BillDes") && row1b2b["BillDes"].ToString().ToLower() == "Without GST".ToLower())
                    {
                        cessAmt = sgstAmt = cgstAmt = igstAmt = default(decimal);
                    }
                    // The unit is trimmed in the source row so the lookup and the blank test below
                    // both see the cleaned text.
                    if (row1b2b.Table.Columns.Contains("Unit"))
                    {
                        row1b2b["Unit"] = row1b2b["Unit"]?.ToString() ?? "";
                        row1b2b["Unit"] = row1b2b["Unit"].ToString().Trim();
                    }
                    // Units are resolved only when Period is not 13, _isNotAutoHSN is 0 and Unit
                    // is non-empty. GetUnitValueByText maps the text through unt_xl. An unmatched
                    // unit is an error for outward rows, and for inward rows only when
                    // eligibilitytype exists and is neither Input Services nor Inputs Service.
                    if (Period != "13" && _isNotAutoHSN == 0 && row1b2b.Table.Columns.Contains("Unit") && row1b2b["Unit"].ToString().Trim() != "")
                    {
                        string unitValueByText = GetUnitValueByText(unt_xl, row1b2b["Unit"]?.ToString() ?? "");
                        inventoryRow["ItemUnit"] = unitValueByText;
                        if (unitValueByText == "")
                        {
                            if (SupplyType == "out")
                            {
                                inserterror(sheetname, "Please enter correct Unit", "Unit", rowSerial + headerRows, row1b2b);
                            }
                            else if (row1b2b.Table.Columns.Contains("eligibilitytype") && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("Input Services").ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("Inputs Service").ToLower())
                            {
                                inserterror(sheetname, "Please enter correct Unit", "Unit", rowSerial + headerRows, row1b2b);
                            }
                        }

                    }
                    // Each inventory line carries its voucher's id, period and document number,
                    // which tie it to the voucher; for notes, inum still holds the note number.
                    // GoodOrService starts as G and may be changed by the HSN lookup or the
                    // eligibility type below.
                    inventoryRow["GoodOrService"] = "G";
                    inventoryRow["codeno"] = codeNo;
                    inventoryRow["finyear"] = year;
                    inventoryRow["period"] = Period;
                    inventoryRow["VOUCHER_Id"] = voucherId.ToString();
                    inventoryRow["inum"] = docNo;
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        inventoryRow["VoucherType"] = noteType;
                    }
                    else
                    {
                        inventoryRow["VoucherType"] = VOUCHERTYPENAME;
                    }
                    // Rates are stored with three decimals and amounts with two, so a rate of 18
                    // is stored as 18.000 and an amount of 1234.5 as 1234.50.
                    inventoryRow["txval"] = taxableValue.ToString("0.000");
                    inventoryRow["qty"] = checkDec(row1b2b["Qty"]?.ToString() + "");
                    inventoryRow["irt"] = igstRate.ToString("0.000");
                    inventoryRow["iamt"] = igstAmt.ToString("0.00");
                    inventoryRow["crt"] = cgstRate.ToString("0.000");
                    inventoryRow["camt"] = cgstAmt.ToString("0.00");
                    inventoryRow["srt"] = sgstRate.ToString("0.000");
                    inventoryRow["samt"] = sgstAmt.ToString("0.00");
                    inventoryRow["CessAmt"] = cessAmt.ToString("0.00");
                    inventoryRow["supplytype"] = SupplyType;
                    inventoryRow["hsn_sc"] = row1b2b["HSN"]?.ToString() ?? "";
                    inventoryRow["desc"] = row1b2b["HSNServ_Name"].ToString();
                    string hsnInfo = "";
                    // When _isNotAutoHSN is 0 and Period is not 13, characters matched by
                    // regexAmount are removed from the HSN, which is then checked with
                    // ishsncodevalid. A non-empty reply is split on '~', and its second part
                    // becomes GoodOrService. An empty reply is reported.
                    if (_isNotAutoHSN == 0 && Period != "13" && inventoryRow["hsn_sc"].ToString() != "")
                    {
                        inventoryRow["hsn_sc"] = Regex.Replace(inventoryRow["hsn_sc"]?.ToString() ?? "", regexAmount, "");
                        hsnInfo = ishsncodevalid(year, inventoryRow["hsn_sc"].ToString());
                        if (hsnInfo.Length > 0)
                        {
                            inventoryRow["GoodOrService"] = hsnInfo.Split('~')[1];
                        }
                        else
                        {
                            inserterror(sheetname, "Please enter correct HSN. Only 4,6 and 8 digit HSN are allowed", "HSN", rowSerial + headerRows, row1b2b);
                        }
                    }

                    // Accepted eligibility texts, ignoring case and outer spaces, are Input,
                    // Inputs, Capital Good(s), Input Service(s), Inputs Service, Ineligible and
                    // none; any other text is reported. Capital forms force G and service forms
                    // force S, overriding the HSN result. none is stored as Ineligible.
                    if (row1b2b.Table.Columns.Contains("eligibilitytype"))
                    {
                        if (row1b2b["eligibilitytype"].ToString() != "" && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != "Input".ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("Inputs").ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("Capital Good").ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("Capital Goods").ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("Input Service").ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("Input Services").ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("Ineligible").ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("none").ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != ("Inputs Service").ToLower())
                        {
                            inserterror(sheetname, "Please enter correct Eligibility of ITC", "Eligibility of ITC", rowSerial + headerRows, row1b2b);
                        }
                        // A blank eligibility is required only when _isGSTR4 is 0 and Period is at
                        // most 13.
                        if (_isGSTR4 == 0 && Convert.ToInt32(Period) <= 13 && row1b2b["eligibilitytype"].ToString() == "")
                        {
                            inserterror(sheetname, "Please enter Eligibility of ITC", "Eligibility of ITC", rowSerial + headerRows, row1b2b);
                        }
                        if (row1b2b["eligibilitytype"].ToString().Trim().ToLower() == ("Inputs").ToLower())
                        {
                            inventoryRow["EligibilityType"] = "Input";
                        }
                        if (row1b2b["eligibilitytype"].ToString().Trim().ToLower() == ("Capital Goods").ToLower() || row1b2b["eligibilitytype"].ToString().Trim().ToLower() == ("Capital Good").ToLower())
                        {
                            inventoryRow["EligibilityType"] = "Capital";
                            inventoryRow["GoodOrService"] = "G";
                        }
                        if (row1b2b["eligibilitytype"].ToString().Trim().ToLower() == ("Input Services").ToLower() || row1b2b["eligibilitytype"].ToString().Trim().ToLower() == ("Input Service").ToLower() || row1b2b["eligibilitytype"].ToString().Trim().ToLower() == ("Inputs Service").ToLower())
                        {
                            inventoryRow["EligibilityType"] = "Input Service";
                            inventoryRow["GoodOrService"] = "S";
                        }
                        if (row1b2b["eligibilitytype"].ToString().Trim().ToLower() == ("Ineligible").ToLower())
                        {
                            inventoryRow["EligibilityType"] = "Ineligible";
                        }
                        if (row1b2b["eligibilitytype"].ToString().Trim().ToLower() == ("none").ToLower())
                        {
                            inventoryRow["EligibilityType"] = "Ineligible";
                        }
                    }
                    else if (SupplyType == "in")
                    {
                        // Inward rows without an eligibility column default to Input, with the
                        // available credit equal to the tax amounts.
                        inventoryRow["EligibilityType"] = "Input";
                        inventoryRow["IGSTAvbl"] = igstAmt.ToString("0.00");
                        inventoryRow["CGSTAvbl"] = cgstAmt.ToString("0.00");
                        inventoryRow["SGSTAvbl"] = sgstAmt.ToString("0.00");
                        inventoryRow["CESSAvbl"] = cessAmt.ToString("0.00");
                    }
                    // Inward rows then take available amounts from whichever sheet columns exist,
                    // overriding those defaults. Outward rows always set the available amounts
                    // equal to the tax amounts.
                    if (SupplyType == "in")
                    {
                        if (row1b2b.Table.Columns.Contains("igstavbl"))
                        {
                            inventoryRow["igstavbl"] = checkDec(row1b2b["igstavbl"]?.ToString() + "").ToString("0.00");
                        }
                        if (row1b2b.Table.Columns.Contains("cgstavbl"))
                        {
                            inventoryRow["cgstavbl"] = checkDec(row1b2b["cgstavbl"]?.ToString() + "").ToString("0.00");
                        }
                        if (row1b2b.Table.Columns.Contains("sgstavbl"))
                        {
                            inventoryRow["sgstavbl"] = checkDec(row1b2b["sgstavbl"]?.ToString() + "").ToString("0.00");
                        }
                        if (row1b2b.Table.Columns.Contains("cessavbl"))
                        {
                            inventoryRow["cessavbl"] = checkDec(row1b2b["cessavbl"]?.ToString() + "").ToString("0.00");
                        }
                    }
                    else
                    {
                        inventoryRow["igstavbl"] = igstAmt.ToString("0.00");
                        inventoryRow["cgstavbl"] = cgstAmt.ToString("0.00");
                        inventoryRow["sgstavbl"] = sgstAmt.ToString("0.00");
                        inventoryRow["cessavbl"] = cessAmt.ToString("0.00");
                    }
                    // In this soft branch the row is Taxable when any of its own rates is
                    // positive. SEZ, deemed-export and "97-Other Territory" rows are always
                    // Taxable.
                    if (igstRate + cgstRate + sgstRate > decimal.Zero)
                    {
                        inventoryRow["txtype"] = "Taxable";
                    }
                    else
                    {
                        inventoryRow["txtype"] = "Nil Rated";
                    }
                    if (row1b2b.Table.Columns.Contains("Reccat"))
                    {
                        if (row1b2b["Reccat"].ToString().ToLower().Contains("sez"))
                        {
                            inventoryRow["txtype"] = "Taxable";
                        }
                        if (row1b2b["Reccat"].ToString().ToLower().Contains("deemed"))
                        {
                            inventoryRow["txtype"] = "Taxable";
                        }
                    }
                    if (row1b2b.Table.Columns.Contains("Pos"))
                    {
                        if (row1b2b["Pos"].ToString().ToLower() == "97-Other Territory".ToLower())
                        {
                            inventoryRow["txtype"] = "Taxable";
                        }
                    }
                    inventoryRow["type"] = VOUCHERTYPENAME + "_amd";
                    // The inventory row's non-empty values are trimmed in the same way as the
                    // voucher row's.
                    foreach (DataColumn invColumn in tblinventory.Columns)
                    {
                        if (inventoryRow[invColumn.ColumnName].ToString() != "")
                        {
                            inventoryRow[invColumn.ColumnName] = inventoryRow[invColumn.ColumnName]?.ToString() ?? "";
                            inventoryRow[invColumn.ColumnName] = inventoryRow[invColumn.ColumnName].ToString().Trim();
                        }
                    }
                }
                // The standard template has one rate and one taxable value per row, and the tax
                // split is derived from them. Every tax variable is zeroed first, so nothing
                // carries over from the previous row.
                if (!softTemp)
                {
                    inventoryRow["GoodOrService"] = "G";
                    inventoryRow["codeno"] = codeNo;
                    inventoryRow["finyear"] = year;
                    inventoryRow["period"] = Period;
                    inventoryRow["VOUCHER_Id"] = voucherId.ToString();
                    inventoryRow["inum"] = docNo;
                    if (tbltype == "cdnr" || tbltype == "cdnur")
                    {
                        inventoryRow["VoucherType"] = noteType;
                    }
                    else
                    {
                        inventoryRow["VoucherType"] = VOUCHERTYPENAME;
                    }
                    // The standard template reads no description column, so every line is
                    // described as Others.
                    inventoryRow["desc"] = "Others";
                    cessAmt = sgstAmt = cgstAmt = igstAmt = sgstRate = cgstRate = igstRate = rate = taxableValue = default(decimal);
                    // Missing rate or taxable-value columns leave those values at zero, which
                    // gives a Nil Rated line with no tax.
                    if (row1b2b.Table.Columns.Contains("rate"))
                    {
                        rate = checkDec(row1b2b["Rate"]?.ToString() + "");
                    }
                    if (row1b2b.Table.Columns.Contains("InvTaxValue"))
                    {
                        taxableValue = checkDec(row1b2b["InvTaxValue"]?.ToString() + "");
                    }
                    if (row1b2b.Table.Columns.Contains("Cess_Amt"))
                    {
                        cessAmt = checkDec(row1b2b["Cess_Amt"]?.ToString() + "");
                    }
                    // isIGST_apply decides between IGST and CGST plus SGST from the supplier state
                    // and the POS code. For outward rows the supplier state is the party's own
                    // state from partygstin; for inward rows that have a GSTIN, the row's GSTIN
                    // prefix is used instead.
                    string posCode = string.Empty;
                    string supplierStateCode = string.Empty;
                    posCode = stateInfo[0].ToString(); //POS code
                    supplierStateCode = gstStateCode;// own- gstin state code
                    if (SupplyType == "in" && gstin.Length > 2)
                    {
                        supplierStateCode = gstin.ToString().Substring(0, 2);
                    }
                    // With rate 18 on taxable value 1000, IGST is 18 percent, or 180, when IGST
                    // applies; otherwise CGST and SGST are 9 percent each, giving 90 plus 90.
                    if (isIGST_apply(supplierStateCode, posCode, row1b2b, tbltype, codeNo, year, tblvoucher))
                    {
                        igstRate = rate;
                        igstAmt = taxableValue * igstRate / new decimal(100);
                        sgstAmt = cgstAmt = sgstRate = cgstRate = default(decimal);
                    }
                    else
                    {
                        cgstRate = rate / new decimal(2);
                        sgstRate = rate / new decimal(2);
                        cgstAmt = taxableValue * cgstRate / new decimal(100);
                        sgstAmt = taxableValue * sgstRate / new decimal(100);
                        igstAmt = default(decimal);
                        igstRate = igstAmt;
                    }

                    // imps lines are services and all other sheets are goods here. This replaces
                    // the earlier default.
                    if (tbltype == "imps")
                    {
                        inventoryRow["GoodOrService"] = "S";
                    }
                    else
                    {
                        inventoryRow["GoodOrService"] = "G";
                    }
                    // Import sheets always charge the full rate as IGST, whatever isIGST_apply
                    // decided.
                    if (tbltype == "imps" || tbltype == "impg")
                    {
                        igstRate = rate;
                        igstAmt = taxableValue * igstRate / new decimal(100);
                        sgstAmt = cgstAmt = sgstRate = cgstRate = default(decimal);
                    }
                    // Inward rows use the amounts stated in the sheet. When Period is above 12,
                    // the computed amounts are cleared first, and each amount column that exists
                    // then replaces its value. When Period is 12 or less and a column is missing,
                    // the computed amount stays.
                    if (SupplyType == "in")
                    {
                        if (Convert.ToInt16(Period) > 12)
                        {
                            cessAmt = sgstAmt = cgstAmt = igstAmt = default(decimal);
                        }
                        if (row1b2b.Table.Columns.Contains("IGST_amt"))
                        {
                            igstAmt = checkDec(row1b2b["IGST_amt"]?.ToString() + "");
                        }
                        if (row1b2b.Table.Columns.Contains("CGST_Amt"))
                        {
                            cgstAmt = checkDec(row1b2b["CGST_Amt"]?.ToString() + "");
                        }
                        if (row1b2b.Table.Columns.Contains("SGST_Amt"))
                        {
                            sgstAmt = checkDec(row1b2b["SGST_Amt"]?.ToString() + "");
                        }
                        if (row1b2b.Table.Columns.Contains("Cess_Amt"))
                        {
                            cessAmt = checkDec(row1b2b["Cess_Amt"]?.ToString() + "");
                        }
                        // This branch accepts only Inputs, Capital Goods, Input Service, Input
                        // Services and Ineligible, and it always reports a blank eligibility.
                        if (row1b2b.Table.Columns.Contains("eligibilitytype"))
                        {
                            if (row1b2b["eligibilitytype"].ToString() != "" && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != "Inputs".ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != "Capital Goods".ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != "Input Service".ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != "Input Services".ToLower() && row1b2b["eligibilitytype"].ToString().Trim().ToLower() != "Ineligible".ToLower())
                            {
                                inserterror(tbltype + "a", "Please enter correct Eligibility of ITC", "Eligibility of ITC", errorRowNo, row1b2b);
                            }
                            if (row1b2b["eligibilitytype"].ToString() == "")
                            {
                                inserterror(tbltype + "a", "Please enter Eligibility of ITC", "Eligibility of ITC", errorRowNo, row1b2b);
                            }
                            if (row1b2b["eligibilitytype"].ToString().Trim().ToLower() == "Inputs".ToLower())
                            {
                                inventoryRow["EligibilityType"] = "Input";
                            }
                            if (row1b2b["eligibilitytype"].ToString().Trim().ToLower() == "Capital Goods".ToLower())
                            {
                                inventoryRow["eligibilitytype"] = "Capital";
                                inventoryRow["GoodOrService"] = "G";
                            }
                            if (row1b2b["eligibilitytype"].ToString().Trim().ToLower() == "Input Services".ToLower())
                            {
                                inventoryRow["eligibilitytype"] = "Input Service";
                                inventoryRow["GoodOrService"] = "S";
                            }
                            if (row1b2b["eligibilitytype"].ToString().Trim().ToLower() == "Ineligible".ToLower())
                            {
                                inventoryRow["eligibilitytype"] = "Ineligible";
                            }
                        }
                        // Rates are rebuilt from the amounts actually present. Any CGST or SGST
                        // amount means a split rate, so rate 12 gives 6 and 6 with an IGST rate of
                        // 0; otherwise the whole rate is IGST.
                        igstRate = rate;
                        if (sgstAmt + cgstAmt > decimal.Zero)
                        {
                            cgstRate = rate / new decimal(2);
                            sgstRate = rate / new decimal(2);
                            igstRate = default(decimal);
                        }
                        else
                        {
                            sgstRate = default(decimal);
                            cgstRate = sgstRate;
                        }
                    }
                    // An ExpType of WOPAY, in any case, clears every tax amount.
                    if (row1b2b.Table.Columns.Contains("ExpType") && row1b2b["ExpType"].ToString().ToLower() == "WOPAY".ToLower())
                    {
                        cessAmt = sgstAmt = cgstAmt = igstAmt = default(decimal);
                    }
                    // Negative taxable values and tax amounts are reported on every sheet except
                    // b2cs.
                    if (tbltype != "b2cs")
                    {
                        if (taxableValue < decimal.Zero)
                        {
                            inserterror(tbltype + "a", "Enter Correct taxable value", "taxable value", errorRowNo, row1b2b);
                        }
                        if (igstAmt < decimal.Zero)
                        {
                            inserterror(tbltype + "a", "Enter Correct IGST Amount", "IGST Amount", errorRowNo, row1b2b);
                        }
                        if (cgstAmt < decimal.Zero)
                        {
                            inserterror(tbltype + "a", "Enter Correct CGST Amount", "CGST Amount", errorRowNo, row1b2b);
                        }
                        if (sgstAmt < decimal.Zero)
                        {
                            inserterror(tbltype + "a", "Enter Correct SGST Amount", "SGST Amount", errorRowNo, row1b2b);
                        }
                        if (cessAmt < decimal.Zero)
                        {
                            inserterror(tbltype + "a", "Enter Correct Cess Amount", "Cess Amount", errorRowNo, row1b2b);
                        }
                    }
                    // When Period is above 12, a positive rate with a zero amount is filled in
                    // from the taxable value; a CGST rate of 9 on 500 gives 45.
                    if (Convert.ToInt16(Period) > 12)
                    {
                        if (igstRate > decimal.Zero && igstAmt == decimal.Zero)
                        {
                            igstAmt = taxableValue * igstRate / new decimal(100);
                        }
                        if (cgstRate > decimal.Zero && cgstAmt == decimal.Zero)
                        {
                            cgstAmt = taxableValue * cgstRate / new decimal(100);
                        }
                        if (sgstRate > decimal.Zero && sgstAmt == decimal.Zero)
                        {
                            sgstAmt = taxableValue * sgstRate / new decimal(100);
                        }
                    }
                    // The standard branch writes the same columns, in the same formats, as the
                    // soft branch, after all the adjustments above.
                    inventoryRow["txval"] = taxableValue.ToString("0.000");
                    inventoryRow["irt"] = igstRate.ToString("0.000");
                    inventoryRow["iamt"] = igstAmt.ToString("0.00");
                    inventoryRow["crt"] = cgstRate.ToString("0.000");
                    inventoryRow["camt"] = cgstAmt.ToString("0.00");
                    inventoryRow["srt"] = sgstRate.ToString("0.000");
                    inventoryRow["samt"] = sgstAmt.ToString("0.00");
                    inventoryRow["CessAmt"] = cessAmt.ToString("0.00");
                    inventoryRow["supplytype"] = SupplyType;
                    // Available amounts follow the same rule as in the soft branch: sheet columns
                    // for inward rows, and equal to the tax amounts for outward rows.
                    if (SupplyType == "in")
                    {
                        if (row1b2b.Table.Columns.Contains("igstavbl"))
                        {
                            inventoryRow["igstavbl"] = checkDec(row1b2b["igstavbl"]?.ToString() + "").ToString("0.00");
                        }
                        if (row1b2b.Table.Columns.Contains("cgstavbl"))
                        {
                            inventoryRow["cgstavbl"] = checkDec(row1b2b["cgstavbl"]?.ToString() + "").ToString("0.00");
                        }
                        if (row1b2b.Table.Columns.Contains("sgstavbl"))
                        {
                            inventoryRow["sgstavbl"] = checkDec(row1b2b["sgstavbl"]?.ToString() + "").ToString("0.00");
                        }
                        if (row1b2b.Table.Columns.Contains("cessavbl"))
                        {
                            inventoryRow["cessavbl"] = checkDec(row1b2b["cessavbl"]?.ToString() + "").ToString("0.00");
                        }
                    }
                    else
                    {
                        inventoryRow["igstavbl"] = igstAmt.ToString("0.00");
                        inventoryRow["cgstavbl"] = cgstAmt.ToString("0.00");
                        inventoryRow["sgstavbl"] = sgstAmt.ToString("0.00");
                        inventoryRow["cessavbl"] = cessAmt.ToString("0.00");
                    }
                    // Here the single sheet rate decides between Taxable and Nil Rated; the SEZ,
                    // deemed and 97-Other Territory overrides that follow are the same as in the
                    // soft branch.
                    if (rate > decimal.Zero)
                    {
                        inventoryRow["txtype"] = "Taxable";
                    }
                    else
                    {
                        inventoryRow["txtype"] = "Nil Rated";
                    }
                    if (row1b2b.Table.Columns.Contains("Reccat"))
                    {
                        if (row1b2b["Reccat"].ToString().ToLower().Contains("sez"))
                        {
                            inventoryRow["txtype"] = "Taxable";
                        }
                        if (row1b2b["Reccat"].ToString().ToLower().Contains("deemed"))
                        {
                            inventoryRow["txtype"] = "Taxable";
                        }
                    }
                    if (row1b2b.Table.Columns.Contains("Pos"))
                    {
                        if (row1b2b["Pos"].ToString().ToLower() == "97-Other Territory".ToLower())
                        {
                            inventoryRow["txtype"] = "Taxable";
                        }
                    }
                    inventoryRow["type"] = VOUCHERTYPENAME + "_amd";
                    // When isGSTR6 is set, each tax amount and the taxable value must lie between
                    // MinValue and MaxValue. Errors go under sheetname at the running row
                    // position.
                    if (isGSTR6)
                    {
                        if (igstAmt < MinValue || (double)igstAmt > MaxValue)
                        {
                            inserterror(sheetname, "Please enter correct igst amount value should be between " + MinValue.ToString() + " to " + MaxValue.ToString(), "igst", rowSerial + headerRows, row1b2b);
                        }
                        if (cgstAmt < MinValue || (double)cgstAmt > MaxValue)
                        {
                            inserterror(sheetname, "Please enter correct igst amount value should be between " + MinValue.ToString() + " to " + MaxValue.ToString(), "cgst", rowSerial + headerRows, row1b2b);
                        }
                        if (sgstAmt < MinValue || (double)sgstAmt > MaxValue)
                        {
                            inserterror(sheetname, "Please enter correct igst amount value should be between " + MinValue.ToString() + " to " + MaxValue.ToString(), "sgst", rowSerial + headerRows, row1b2b);
                        }
                        if (taxableValue < MinValue || (double)taxableValue > MaxValue)
                        {
                            inserterror(sheetname, "Please enter correct amount value should be between " + MinValue.ToString() + " to " + MaxValue.ToString(), "taxable value", rowSerial + headerRows, row1b2b);
                        }
                    }
                    // The inventory row's non-empty values are trimmed here as well, in the same
                    // way as in the soft branch.
                    foreach (DataColumn invColumn in tblinventory.Columns)
                    {
                        if (inventoryRow[invColumn.ColumnName].ToString() != "")
                        {
                            inventoryRow[invColumn.ColumnName] = inventoryRow[invColumn.ColumnName]?.ToString() ?? "";
                            inventoryRow[invColumn.ColumnName] = inventoryRow[invColumn.ColumnName].ToString().Trim();
                        }
                    }
                    // For period above 12, a b2bur row carrying any tax marks its voucher as
                    // reverse charge: the stored voucher, or the new one not yet in the table.
                    if (Convert.ToInt16(Period) > 12 && tbltype == "b2bur" && igstAmt + cgstAmt + sgstAmt + cessAmt > decimal.Zero)
                    {
                        // The lookup sets the RowFilter of tblvoucher's DefaultView, and that
                        // filter stays set after this method. The stored row itself is updated
                        // through Select.
                        DataView dataView = tblvoucher.DefaultView;
                        dataView.RowFilter = "VOUCHER_id=" + voucherId;
                        if (dataView.Count > 0)
                        {
                            DataRow[] voucherRows = tblvoucher.Select("voucher_id=" + voucherId);
                            if (voucherRows.Length != 0)
                            {
                                voucherRows[0]["IndRevCharge"] = "Y";
                            }
                        }
                        else
                        {
                            voucherRow["IndRevCharge"] = "Y";
                        }
                    }
                }
                // The key is added only together with its voucher. A first row that fails
                // therefore keeps its key out, and a later error-free row with the same key builds
                // and adds a new voucher under a new id.
                if (!voucherKeys.ContainsKey(voucherKey) && !isErrorExists)
                {
                    voucherKeys.Add(voucherKey, voucherId);
                    tblvoucher.Rows.Add(voucherRow);
                }
                // An inventory line is added for each row that raised no error, even when its
                // voucher was added by an earlier row.
                if (!isErrorExists)
                {
                    tblinventory.Rows.Add(inventoryRow);
                }
                // Both counters advance on every row, including failed ones, so generated numbers
                // and reported row positions follow the sheet order.
                noteSerial += 1L;
                rowSerial += 1L;
            }
        }
    }
}
