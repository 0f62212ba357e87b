/*
 * Turns the rows of a sectioned spreadsheet export into voucher, ledger, inventory and advance
 * tables, and provides the overload chain for the spreadsheet import. The sheet is read from top
 * to bottom. A row whose marker column holds a known heading sets the current section. Rows in the
 * advance sections become rows of the two advance tables, and all other data rows become linked
 * voucher, ledger and inventory rows that share one voucher id. A row with a blank marker is a
 * continuation of the last document. Problems are logged through inserterror with a sheet row
 * number and do not stop the row from being written. The public overloads fill in defaults one at
 * a time and end in ImportXL_fromGovttemp_New.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.IO.Compression;


using ImportExportLibrary;
using ICSharpCode.SharpZipLib.Zip;
using NativeExcel;
using System.Web.Script.Serialization;

using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        /// <summary>
        /// Walks tbl1b2b once, in order, and appends rows to the target tables; the caller's tables
        /// must already have the columns written below. The current section, last document number
        /// and current voucher id are carried from row to row, so the order of rows in the sheet
        /// decides which voucher each line joins. VOUCHERTYPENAME names vouchers outside the note
        /// sections, tbltype is used only for the invoice-number error, and rowcnt offsets the row
        /// numbers given to inserterror.
        /// </summary>
        private void fillinvoucher_ledger_inventory_marg(DataTable tbl1b2b, DataTable tblvoucher, DataTable tblledger, DataTable tblinventory, DataTable tbladv, DataTable tbladvadj, string VOUCHERTYPENAME, string tbltype,
            string codeNo, string year, string Period, string SupplyType,string partygstin, int rowcnt)
        {
            // These locals live across loop iterations; vchid and vInv carry the current document
            // forward to continuation rows.
            long vchid = 0;
            long ldgid = 1;
            long invid = 1;
            string dataPeriod = "";

            // vInv is the last document number seen; a continuation row uses it to find or join
            // its document.
            string vInv = "";
            decimal totQty = 0;
            decimal rateMain = 0;
            decimal IGSTRate = 0;
            decimal CGSTRate = 0;
            decimal SGSTRate = 0;
            decimal InvTaxValue = 0;
            decimal IGSTAmt = 0;
            decimal CGSTAmt = 0;
            decimal SGSTAmt = 0;
            decimal CESSAmt = 0;
            // cparty is only assigned below, and statename is never set, so every ledger row gets
            // an empty LEDSTATENAME.
            string cparty = "";
            string statename = "";

            // The state code is the first two characters of the party GSTIN and stays "" for a
            // value of 2 characters or fewer; it is passed to setstatepos_marg for each row.
            string prtstatecode = "";
            if (partygstin.Length > 2)
            {
                prtstatecode = partygstin.ToString().Substring(0, 2);
            }
            // Voucher ids continue from the existing voucher count and are incremented before each
            // new voucher is written: with 3 existing vouchers vchid starts at 4 and the first new
            // voucher gets id 5. ldgid is also seeded from the voucher count and then advances
            // once per source row.
            vchid = tblvoucher.Rows.Count + 1;
            ldgid = tblvoucher.Rows.Count + 1;
            if (ldgid==0)
            {
                ldgid = 1;
            }
            // actiontype is the current section heading; it stays in force until the next heading
            // row.
            string actiontype = "";
            string gstinNo = "";
            string ValidateHSN = "";
            string[] d = null;
            // Each source row is either a heading that switches section, or a data row handled by
            // the advance path or by the voucher/ledger/inventory path.
            foreach (DataRow r2 in tbl1b2b.Rows)
            {
                // Fresh rows are created for every source row, but each is added only if its
                // branch below decides to write it; the others are dropped.
                DataRow vch = tblvoucher.NewRow();
                DataRow ldg = tblledger.NewRow();
                DataRow inv = tblinventory.NewRow();
                d = "~~".Split('~');
                // Normalizes the marker cell to text so that the heading comparisons below work on
                // strings.
                r2[_margchkColName] = r2[_margchkColName]==null?"":r2[_margchkColName].ToString();
                // Headings are matched after trimming and without regard to case. A matching row
                // only changes the section and writes nothing.
                if (r2[_margchkColName].ToString().Trim().ToUpper() == "B2B / Other Taxable Invoices".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "B2B".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "B2C (Large) Invoice".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "B2C (Small) Invoice".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Nil rated".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Nil rated Invoices".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Export Invoices".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Tax Liability on Advance".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Set off of Tax on Advance".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Set/off Tax on Advance of prior period".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Gross Total".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Less: Credit/Debit Notes".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Less: Credit/Debit Note & Refund Voucher".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Less: Credit/Debit Note & Refund Vouche".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Net Total".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Import of Goods Invoices".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Import of Services Invoices".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "ISD Credit".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "ITC Reversal".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Tax Paid on Reverse Charges".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Tax Paid under Reverse Charge on Advance".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Import of Goods Invoice".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Import of Services Invoice".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "ITC Received".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Import of Services Invoice".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "ISD Credit".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "EXEMPTED".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Import of Goods Invoices".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Nil Rated/Exempted".ToUpper()
                    || r2[_margchkColName].ToString().Trim().ToUpper() == "Total".ToUpper())
                {
                    actiontype = r2[_margchkColName].ToString().Trim();
                    // A "Total" heading closes the section. Data rows after it in the non-advance
                    // path are then filed as "b2b".
                    if (actiontype.ToUpper() == "Total".ToUpper())
                    {
                        actiontype = "";
                    }
                }
                else
                {
                    // The four advance-related sections are written to the advance tables instead
                    // of to vouchers.
                    if (actiontype.Trim().ToUpper() == "Tax Liability on Advance".ToUpper() ||
                        actiontype.Trim().ToUpper() == "Set off of Tax on Advance".ToUpper() ||
                        actiontype.Trim().ToUpper() == "Set/off Tax on Advance of prior period".ToUpper() ||
                        actiontype.Trim().ToUpper() == "Tax Paid under Reverse Charge on Advance".ToUpper())
                    {
                        DataRow drAdv = null;
                        DataView dvAdv = new DataView();
                        // Liability and reverse-charge-on-advance rows go to tbladv, and the two
                        // set-off sections go to tbladvadj. dvAdv views the same table so that
                        // earlier rows can be looked up.
                        if (actiontype.Trim().ToUpper() == "Tax Liability on Advance".ToUpper() || actiontype.Trim().ToUpper() == "Tax Paid under Reverse Charge on Advance".ToUpper())
                        {
                            drAdv = tbladv.NewRow();
                            dvAdv = tbladv.DefaultView;
                        }
                        else
                        {
                            drAdv = tbladvadj.NewRow();
                            dvAdv = tbladvadj.DefaultView;
                        }
                        if (actiontype == "")
                        {
                            actiontype = "b2b";
                        }
                        // A non-blank marker starts a new document, so its header fields come from
                        // this row. A blank marker is a continuation line, and its header fields
                        // are copied from the earlier row with the same document number.
                        if (r2[_margchkColName].ToString().Trim() != "" && r2[_margchkColName].ToString().Trim().ToLower() != "Total".ToLower())
                        {
                            drAdv["RecName"] = r2["RecName"];
                            drAdv["GSTIN"] = r2["GSTIN"];
                            gstinNo = r2["GSTIN"] == null ? "" : r2["GSTIN"].ToString();
                            // setstatepos_marg returns a '~'-joined pair: index 0 is the state
                            // name and index 1 is the place of supply.
                            string[] statepos = setstatepos_marg(r2, SupplyType, actiontype, prtstatecode, year).Split('~');
                            r2["InvDate"] = r2["InvDate"] == null ? "" : r2["InvDate"].ToString();
                            // An empty or null result from checkDate means the date could not be
                            // read. A date after _periodEndDate is also reported. Either way the
                            // row is still built. The reported row is invid + rowcnt; for example,
                            // the fourth source row with rowcnt 5 reports row 9.
                            dataPeriod = checkDate(r2["InvDate"].ToString());
                            if (dataPeriod == null || dataPeriod == "" )
                            {
                                inserterror(actiontype, "Enter correct Invoice Date", "Invoice Date", invid + rowcnt);
                            }
                            else
                            if (Convert.ToDateTime(dataPeriod) > _periodEndDate)
                            {
                                inserterror(actiontype, "Enter correct Invoice Date (" + Convert.ToDateTime(dataPeriod).ToString("dd/MMM/yyyy") + ")", "Invoice Date", invid + rowcnt);
                            }
                            // A blank GSTIN is accepted; otherwise it must be exactly 15
                            // characters, so a 14-character value logs an error but the row is
                            // still kept.
                            if (gstinNo.Length > 0)
                            {
                                if (gstinNo.Length > 15 || gstinNo.Length < 15)
                                {
                                    inserterror(actiontype, "Enter correct GSTIN (" + gstinNo + ")", "GSTIN", invid + rowcnt);
                                }
                            }
                            drAdv["StateName"] = statepos[0].ToString();
                            drAdv["Pos"] = statepos[1].ToString();

                            // vInv changes only when the row has an InvNo, so a blank number keeps
                            // the previous document's number.
                            if (Convert.ToString(r2["InvNo"]) != "")
                            {
                                vInv = Convert.ToString(r2["InvNo"]);
                            }
                            // Liability rows are keyed by DocNo/DocDate and set-off rows by
                            // InvNo/InvDate. The lookup and Rows.Add below use the same split.
                            if (actiontype.Trim().ToUpper() == "Tax Liability on Advance".ToUpper() || actiontype.Trim().ToUpper() == "Tax Paid under Reverse Charge on Advance".ToUpper())
                            {
                                drAdv["DocNo"] = vInv.ToString();
                                if (dataPeriod == null || dataPeriod == "")
                                {
                                    drAdv["DocDate"] = DBNull.Value;
                                }
                                else
                                {
                                    drAdv["DocDate"] = dataPeriod;
                                }
                            }
                            else
                            {
                                drAdv["InvNo"] = vInv.ToString();
                                if (dataPeriod == null || dataPeriod == "")
                                {
                                    drAdv["InvDate"] = DBNull.Value;
                                }
                                else
                                {
                                    drAdv["InvDate"] = dataPeriod;
                                }
                            }
                        }
                        else
                        {
                            if (actiontype.Trim().ToUpper() == "Tax Liability on Advance".ToUpper() || actiontype.Trim().ToUpper() == "Tax Paid under Reverse Charge on Advance".ToUpper())
                            {
                                // Single quotes are doubled so the number stays a valid RowFilter
                                // literal, e.g. A'1 becomes 'A''1'. The filter is left set on the
                                // table's DefaultView, and when nothing matches the header fields
                                // stay empty.
                                dvAdv.RowFilter = "DocNo='" + vInv.Replace("'", "''") + "'";
                            }
                            else
                            {
                                dvAdv.RowFilter = "InvNo='" + vInv.Replace("'", "''") + "'";
                            }
                            if (dvAdv.Count > 0)
                            {
                                // Header fields are copied from the first matching earlier row.
                                drAdv["RecName"] = dvAdv[0]["RecName"];
                                drAdv["GSTIN"] = dvAdv[0]["GSTIN"];
                                drAdv["DocNo"] = dvAdv[0]["DocNo"];
                                drAdv["DocDate"] = dvAdv[0]["DocDate"];
                                drAdv["InvNo"] = dvAdv[0]["InvNo"];
                                drAdv["InvDate"] = dvAdv[0]["InvDate"];
                                drAdv["StateName"] = dvAdv[0]["StateName"];
                                drAdv["Pos"] = dvAdv[0]["Pos"];
                            }
                        }
                        // Advance rows always carry the item name "Others".
                        drAdv["HSNServ_Name"] = "Others";
                        r2["HSN"] = r2["HSN"] == null ? "" : r2["HSN"].ToString();
                        // The HSN is checked only when _isNotAutoHSN is 0. A 3- or 7-digit code
                        // gets a leading zero, so "401" becomes "0401" and "8471300" becomes
                        // "08471300". The padded value is written back into r2, and ishsncodevalid
                        // returns "" for a rejected code, which is then reported rather than
                        // stored.
                        if (_isNotAutoHSN == 0)
                        {
                            if (r2["HSN"].ToString() != "")
                            {
                                ValidateHSN = "";
                                if (r2["HSN"].ToString().Length == 3 || r2["HSN"].ToString().Length == 7)
                                { r2["HSN"] = "0" + r2["HSN"]; }
                                ValidateHSN = ishsncodevalid(year, r2["HSN"] + "");
                                if (ValidateHSN != "")
                                {
                                    drAdv["HSN"] = r2["HSN"] + "";
                                }
                                else
                                {
                                    inserterror(actiontype, "Enter correct HSN (" + r2["HSN"].ToString() + "). Only 4,6 and 8 digit HSN are allowed", "HSN", invid + rowcnt);
                                }
                            }
                        }
                        // The totals are reset for each row so that a column absent from the sheet
                        // reads as 0 rather than the previous row's value.
                        InvTaxValue = 0;
                        CESSAmt = 0;
                        SGSTRate = 0;
                        SGSTAmt = 0;
                        CGSTRate = 0;
                        CGSTAmt = 0;
                        IGSTRate = 0;
                        IGSTAmt = 0;
                        rateMain = 0;
                        totQty = 0;
                        // Each figure is read only if the sheet has that column. Appending ""
                        // turns a DBNull cell into an empty string before checkDec converts it.
                        if (r2.Table.Columns.Contains("InvTaxValue"))
                        {
                            InvTaxValue = checkDec(r2["InvTaxValue"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("Cess_Amt"))
                        {
                            CESSAmt = checkDec(r2["Cess_Amt"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("SGST_Rate"))
                        {
                            SGSTRate = checkDec(r2["SGST_Rate"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("SGST_Amt"))
                        {
                            SGSTAmt = checkDec(r2["SGST_Amt"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("CGST_Rate"))
                        {
                            CGSTRate = checkDec(r2["CGST_Rate"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("CGST_Amt"))
                        {
                            CGSTAmt = checkDec(r2["CGST_Amt"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("IGST_Rate"))
                        {
                            IGSTRate = checkDec(r2["IGST_Rate"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("IGST_Amt"))
                        {
                            IGSTAmt = checkDec(r2["IGST_Amt"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("Qty"))
                        {
                            totQty = checkDec(r2["Qty"] + "" + "");
                        }
                        // The combined rate is the sum of the three rates, e.g. IGST 0 + CGST 9 +
                        // SGST 9 = 18. isRateFound checks it, and a failed check is reported but
                        // does not stop the row.
                        rateMain = IGSTRate + SGSTRate + CGSTRate;
                        if (isRateFound(rateMain, 1) == false)
                        {
                            inserterror(actiontype, "Please enter correct Rate", "Rate", invid + rowcnt, "", null);
                        }

                        // AdvAmt holds the taxable value. Rates are stored as text with three
                        // decimals and amounts with two, and Cess_Rate is always "0.00".
                        drAdv["AdvAmt"] = InvTaxValue.ToString("0.00");
                        if (drAdv.Table.Columns.Contains("InvTaxValue"))
                        {
                            drAdv["InvTaxValue"] = InvTaxValue.ToString("0.00");
                        }
                        if (drAdv.Table.Columns.Contains("QuantityValue"))
                        {
                            drAdv["QuantityValue"] = totQty.ToString("0.00");
                        }
                        drAdv["IGST_Rate"] = IGSTRate.ToString("0.000");
                        drAdv["IGST_Amt"] = IGSTAmt.ToString("0.00");
                        drAdv["CGST_Rate"] = CGSTRate.ToString("0.000");
                        drAdv["CGST_Amt"] = CGSTAmt.ToString("0.00");
                        drAdv["SGST_Rate"] = SGSTRate.ToString("0.000");
                        drAdv["SGST_Amt"] = SGSTAmt.ToString("0.00");
                        drAdv["Cess_Rate"] = "0.00";
                        drAdv["Cess_Amt"] = CESSAmt.ToString("0.00");

                        drAdv["Client_Id"] = codeNo;
                        drAdv["Period"] = Period;
                        drAdv["FinYear"] = year;
                        drAdv["supplytype"] = SupplyType;
                        // RowIndex records the per-source-row counter, not the voucher id.
                        drAdv["RowIndex"] = ldgid.ToString();
                        // The row is added to the table chosen at the top of this branch.
                        if (actiontype.Trim().ToUpper() == "Tax Liability on Advance".ToUpper() || actiontype.Trim().ToUpper() == "Tax Paid under Reverse Charge on Advance".ToUpper())
                        {
                            tbladv.Rows.Add(drAdv);
                        }
                        else
                        {
                            tbladvadj.Rows.Add(drAdv);
                        }
                    }
                    else
                    {
                        // This path covers every section except the advance ones. Rows before the
                        // first heading, or after a "Total", are filed under "b2b".
                        if (actiontype == "")
                        {
                            actiontype = "b2b";
                        }
                        // Only a non-blank marker creates a voucher and takes a new vchid. A
                        // continuation row skips this block, so its ledger and inventory rows
                        // attach to the current voucher.
                        if (r2[_margchkColName].ToString().Trim() != "" && r2[_margchkColName].ToString().Trim().ToLower() != "Total".ToLower())
                        {
                            vInv = Convert.ToString(r2["InvNo"]);
                            r2["StateName"] = r2["StateName"] == null ? "" : r2["StateName"].ToString();
                            gstinNo = r2["GSTIN"] == null ? "" : r2["GSTIN"].ToString();
                            string[] statepos = setstatepos_marg(r2, SupplyType, actiontype, prtstatecode, year).Split('~');
                            r2["InvDate"] = r2["InvDate"] == null ? "" : r2["InvDate"].ToString();
                            dataPeriod = checkDate(r2["InvDate"].ToString());
                            // The id is incremented before it is written, which is why new ids
                            // start at the seed plus one.
                            vchid++;
                            vch["Client_Id"] = codeNo;
                            vch["FinYear"] = year;
                            vch["Period"] = Period;
                            vch["Supply_Type"] = SupplyType;
                            vch["VOUCHER_id"] = vchid.ToString();
                            vch["GSTIN"] = gstinNo;
                            if (dataPeriod == null || dataPeriod == "")
                            {
                                inserterror(actiontype, "Enter correct Invoice Date", "Invoice Date", invid + rowcnt);
                            }
                            else
                            if (Convert.ToDateTime(dataPeriod) > _periodEndDate)
                            {
                                inserterror(actiontype, "Enter correct Invoice Date (" + Convert.ToDateTime(dataPeriod).ToString("dd/MMM/yyyy") + ")", "Invoice Date", invid + rowcnt);
                            }
                            // DATE and REFERENCEDATE both take the parsed invoice date, or DBNull
                            // when it could not be read.
                            if (dataPeriod == null || dataPeriod == "")
                            {
                                vch["DATE"] = DBNull.Value;
                                vch["REFERENCEDATE"] = DBNull.Value;
                            }
                            else
                            {
                                vch["DATE"] = dataPeriod;
                                vch["REFERENCEDATE"] = dataPeriod;
                            }
                            vch["STATENAME"] = statepos[0].ToString();
                            vch["POS"] = statepos[1].ToString();

                            
                            // In the note sections the voucher type follows SupplyType: "in" gives
                            // Debit Note and any other value gives Credit Note, with the reason
                            // fixed to "01-Sales Return". Every other section uses the
                            // VOUCHERTYPENAME passed in.
                            if (actiontype.Trim().ToUpper() == "Less: Credit/Debit Notes".ToUpper() ||
                                    actiontype.Trim().ToUpper() == "Less: Credit/Debit Note & Refund Voucher".ToUpper() ||
                                    actiontype.Trim().ToUpper() == "Less: Credit/Debit Note & Refund Vouche".ToUpper()
                                    )
                            {
                                vch["VOUCHERTYPENAME"] = SupplyType == "in" ? "Debit Note" : "Credit Note";
                                vch["VOUCHERTYPENAME_ORG"] = SupplyType == "in" ? "Debit Note" : "Credit Note";
                                vch["rsn"] = "01-Sales Return";
                            }
                            else
                            {
                                vch["VOUCHERTYPENAME"] = VOUCHERTYPENAME;
                                vch["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                            }

                            // The invoice number serves as both voucher number and reference, and
                            // RecName becomes the party ledger name.
                            vch["VOUCHERNUMBER"] = vInv;
                            vch["REFERENCE"] = vInv;
                            cparty = r2["RecName"] == null ? "" : r2["RecName"].ToString();

                            vch["PARTYLEDGERNAME"] = cparty;
                            vch["BASICBUYERSSALESTAXNO"] = gstinNo;
                            // An invoice number longer than 16 characters is reported under
                            // tbltype rather than under the section name, and the voucher is still
                            // added.
                            if (vInv.Length > 16)
                            {
                                inserterror(tbltype, "enter correct invoice no. (" + vInv + ")", "invoice no.", invid + rowcnt);
                            }
                            if (gstinNo.Length > 0)
                            {
                                if (gstinNo.Length > 15 || gstinNo.Length < 15)
                                {
                                    inserterror(actiontype, "Enter correct GSTIN (" + gstinNo + ")", "GSTIN", invid + rowcnt);
                                }
                            }

                            // VAL is set only when the sheet has an InvValue column.
                            if (r2.Table.Columns.Contains("InvValue"))
                            {
                                vch["VAL"] = checkDec(r2["InvValue"].ToString());
                            }
                            // Only the reverse-charge section sets IndRevCharge to "Y"; PARTYTYPE
                            // is "Regular" for every voucher.
                            if (actiontype.Trim().ToUpper() == "Tax Paid on Reverse Charges".ToUpper())
                            {
                                vch["IndRevCharge"] = "Y";
                            }
                            vch["PARTYTYPE"] = "Regular";
                            // Before the row is added, every non-empty value is replaced by its
                            // trimmed text. Empty and DBNull values are left as they are.
                            foreach (DataColumn c in tblvoucher.Columns)
                            {
                                if (vch[c.ColumnName].ToString() != "")
                                {
                                    vch[c.ColumnName] = vch[c.ColumnName]==null?"": vch[c.ColumnName];
                                    vch[c.ColumnName] = vch[c.ColumnName].ToString().Trim();
                                }
                            }
                            tblvoucher.Rows.Add(vch);
                        }
                        // A ledger line is written only when the row names a party. A continuation
                        // row with a name therefore adds another ledger line to the same voucher,
                        // and one without a name adds none.
                        r2["RecName"] = r2["RecName"]==null?"": r2["RecName"].ToString();
                        if (r2["RecName"].ToString().Length > 0)
                        {
                            ldg["Client_Id"] = codeNo;
                            ldg["FinYear"] = year;
                            ldg["Period"] = Period;
                            // The ledger line joins its voucher through the current vchid.
                            ldg["VOUCHER_id"] = vchid.ToString();
                            if (r2.Table.Columns.Contains("InvValue"))
                            {
                                ldg["AMOUNT"] = checkDec(r2["InvValue"] + "" + "");
                            }
                            ldg["LEDGERNAME"] = r2["RecName"] == null ? "" : r2["RecName"].ToString();
                            if (actiontype.Trim().ToUpper() == "Less: Credit/Debit Notes".ToUpper() ||
                                    actiontype.Trim().ToUpper() == "Less: Credit/Debit Note & Refund Voucher".ToUpper() ||
                                    actiontype.Trim().ToUpper() == "Less: Credit/Debit Note & Refund Vouche".ToUpper()
                                    )
                            {
                                ldg["VOUCHERTYPENAME"] = SupplyType == "in" ? "Debit Note" : "Credit Note";
                                ldg["VOUCHERTYPENAME_ORG"] = SupplyType == "in" ? "Debit Note" : "Credit Note";
                            }
                            else
                            {
                                ldg["VOUCHERTYPENAME"] = VOUCHERTYPENAME;
                                ldg["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                            }
                            // In note sections the group follows the voucher type chosen above:
                            // Debit Note gives Sundry Creditors and Credit Note gives Sundry
                            // Debtors. Elsewhere "out" gives Sales Accounts and any other
                            // SupplyType gives Purchase Account.
                            if (actiontype.Trim().ToUpper() == "Less: Credit/Debit Notes".ToUpper() ||
                                    actiontype.Trim().ToUpper() == "Less: Credit/Debit Note & Refund Voucher".ToUpper() ||
                                    actiontype.Trim().ToUpper() == "Less: Credit/Debit Note & Refund Vouche".ToUpper()
                                    )
                            {
                                ldg["LEDGERGROUPNAME"] = ldg["VOUCHERTYPENAME"].ToString() == "Debit Note" ? "Sundry Creditors" : "Sundry Debtors";
                            }
                            else
                            {
                                ldg["LEDGERGROUPNAME"] = SupplyType == "out" ? "Sales Accounts" : "Purchase Account";
                            }
                            ldg["LEDSTATENAME"] = statename;
                            ldg["VOUCHERNUMBER"] = vInv;
                            // LIST_Id is the per-source-row counter, so ids skip over heading
                            // rows.
                            ldg["LIST_Id"] = ldgid;
                            foreach (DataColumn c in tblledger.Columns)
                            {
                                if (ldg[c.ColumnName].ToString() != "")
                                {
                                    ldg[c.ColumnName] = ldg[c.ColumnName]==null?"": ldg[c.ColumnName];
                                    ldg[c.ColumnName] = ldg[c.ColumnName].ToString().Trim();
                                }
                            }
                            tblledger.Rows.Add(ldg);
                        }
                        // An inventory line is written for every data row in this path,
                        // continuation rows included, all under the current vchid.
                        inv["Client_Id"] = codeNo;
                        inv["FinYear"] = year;
                        inv["Period"] = Period;
                        inv["Voucher_Id"] = vchid.ToString();
                        if (actiontype.Trim().ToUpper() == "Less: Credit/Debit Notes".ToUpper() ||
                                    actiontype.Trim().ToUpper() == "Less: Credit/Debit Note & Refund Voucher".ToUpper() ||
                                    actiontype.Trim().ToUpper() == "Less: Credit/Debit Note & Refund Vouche".ToUpper()
                                    )
                        {
                            inv["VOUCHERTYPENAME"] = SupplyType == "in" ? "Debit Note" : "Credit Note";
                            inv["VOUCHERTYPENAME_ORG"] = SupplyType == "in" ? "Debit Note" : "Credit Note";
                        }
                        else
                        {
                            inv["VoucherTypeName"] = VOUCHERTYPENAME;
                            inv["VOUCHERTYPENAME_ORG"] = VOUCHERTYPENAME;
                        }
                        // Inventory items always carry the item name "Others"; the HSN identifies
                        // the goods.
                        inv["ItemName"] = "Others";
                        ValidateHSN = "";
                        r2["HSN"] = r2["HSN"]==null?"": r2["HSN"].ToString();
                        // The code is padded and looked up whatever _isNotAutoHSN is, but the
                        // result is used only when it is 0. An accepted result is '~'-separated,
                        // and its second part becomes GoodOrService.
                        if(r2["HSN"].ToString().Length==3 || r2["HSN"].ToString().Length == 7)
                        {r2["HSN"] = "0" + r2["HSN"];}
                        ValidateHSN = ishsncodevalid(year, r2["HSN"] + "");
                        if (_isNotAutoHSN == 0)
                        {
                            if (r2["HSN"].ToString() != "")
                            {
                                if (ValidateHSN != "")
                                {
                                    inv["ItemHSN"] = r2["HSN"] + "";
                                    inv["GoodOrService"] = ValidateHSN.Split('~')[1];
                                }
                                else
                                {
                                    inserterror(actiontype, "Enter correct HSN (" + r2["HSN"].ToString() + "). Only 4,6 and 8 digit HSN are allowed", "HSN", invid + rowcnt);
                                }
                            }
                        }

                        // Amount takes the row's taxable value.
                        inv["Amount"] = checkDec(r2["InvTaxValue"] + "" + "");
                        InvTaxValue = 0;
                        CESSAmt = 0;
                        SGSTRate = 0;
                        SGSTAmt = 0;
                        CGSTRate = 0;
                        CGSTAmt = 0;
                        IGSTRate = 0;
                        IGSTAmt = 0;
                        rateMain = 0;
                        totQty = 0;
                        if (r2.Table.Columns.Contains("InvTaxValue"))
                        {
                            InvTaxValue = checkDec(r2["InvTaxValue"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("Cess_Amt"))
                        {
                            CESSAmt = checkDec(r2["Cess_Amt"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("SGST_Rate"))
                        {
                            SGSTRate = checkDec(r2["SGST_Rate"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("SGST_Amt"))
                        {
                            SGSTAmt = checkDec(r2["SGST_Amt"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("CGST_Rate"))
                        {
                            CGSTRate = checkDec(r2["CGST_Rate"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("CGST_Amt"))
                        {
                            CGSTAmt = checkDec(r2["CGST_Amt"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("IGST_Rate"))
                        {
                            IGSTRate = checkDec(r2["IGST_Rate"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("IGST_Amt"))
                        {
                            IGSTAmt = checkDec(r2["IGST_Amt"] + "" + "");
                        }
                        if (r2.Table.Columns.Contains("Qty"))
                        {
                            totQty = checkDec(r2["Qty"] + "" + "");
                        }

                        rateMain = IGSTRate + SGSTRate + CGSTRate;
                        // QuantityValue is written only if the inventory table has that column.
                        if (inv.Table.Columns.Contains("QuantityValue"))
                        {
                            inv["QuantityValue"] = totQty.ToString("0.00");
                        }
                        if (isRateFound(rateMain, 1) == false)
                        {
                            inserterror(actiontype, "Please enter correct Rate", "Rate", invid + rowcnt, "", null);
                        }

                        inv["IGST_Rate"] = IGSTRate.ToString("0.000");
                        inv["IGST_Amt"] = IGSTAmt.ToString("0.00");
                        inv["CGST_Rate"] = CGSTRate.ToString("0.000");
                        inv["CGST_Amt"] = CGSTAmt.ToString("0.00");
                        inv["SGST_Rate"] = SGSTRate.ToString("0.000");
                        inv["SGST_Amt"] = SGSTAmt.ToString("0.00");
                        // The available-credit columns repeat the full tax amounts of the row.
                        inv["IGSTAvbl"] = IGSTAmt.ToString("0.00");
                        inv["CGSTAvbl"] = CGSTAmt.ToString("0.00");
                        inv["SGSTAvbl"] = SGSTAmt.ToString("0.00");
                        inv["CESSAvbl"] = CESSAmt.ToString("0.00");
                        inv["Cess_Amt"] = CESSAmt.ToString("0.00");
                        
                        // eligibilitytype is set to "Input" only for inward supply; otherwise it
                        // is left unset.
                        if (SupplyType == "in")
                        {
                            inv["eligibilitytype"] = "Input";
                        }
                        // A positive combined rate means Taxable. A zero rate gives Nil Rated in
                        // the two nil-rated sections and Exempted elsewhere, so a zero-rate row
                        // under "Export Invoices" becomes Exempted.
                        if (rateMain > 0)
                        {
                            inv["txtype"] = "Taxable";
                        }
                        else
                        {
                            if (actiontype.Trim().ToUpper() == "Nil rated".ToUpper() || actiontype.Trim().ToUpper() == "Nil rated Invoices".ToUpper())
                            {
                                inv["txtype"] = "Nil Rated";
                            }
                            else
                            {
                                inv["txtype"] = "Exempted";
                            }

                        }

                        foreach (DataColumn c in tblinventory.Columns)
                        {
                            if (inv[c.ColumnName].ToString() != "")
                            {
                                inv[c.ColumnName] = inv[c.ColumnName] == null ? "" : inv[c.ColumnName];
                                inv[c.ColumnName] = inv[c.ColumnName].ToString().Trim();
                            }
                        }
                        tblinventory.Rows.Add(inv);
                    }
                }
                // Both counters advance for every source row, headings and continuation rows
                // included, so error row numbers follow the row's position in the sheet.
                ldgid++;
                invid++;
                // The flag is checked after each row. Once it is set, the rest of the sheet is
                // skipped and rows already added stay in the tables.
                if (_is1000Error == true)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Each overload supplies one more default and forwards the call. The defaults are ".xlsx",
        /// "out", ExecutionSource.Software, isAmmend false, AmdYear equal to year, AmdPeriod "" and
        /// AnnPeriod 0.
        /// </summary>
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period)
        {
            return ImportXL_fromGovttemp(codeNo, year, Period, ".xlsx");
        }
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period, string fileExt)
        {
            return ImportXL_fromGovttemp(codeNo, year, Period, fileExt, "out");
        }
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period, string fileExt, string SupplyType)
        {
            return ImportXL_fromGovttemp(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software,false);
        }
        /// <summary>
        /// This goes through the ExecutionSource overload, so AmdYear becomes year and AmdPeriod
        /// becomes "".
        /// </summary>
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period, string fileExt, string SupplyType,bool isAmmend)
        {
            return ImportXL_fromGovttemp(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software, isAmmend);
        }
        /// <summary>
        /// Passes the given AmdYear with an empty AmdPeriod.
        /// </summary>
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period, string fileExt, string SupplyType, bool isAmmend,string AmdYear)
        {
            return ImportXL_fromGovttemp(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software, isAmmend, AmdYear, "");
        }
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period, string fileExt, string SupplyType, bool isAmmend, string AmdYear, string AmdPeriod)
        {
            return ImportXL_fromGovttemp(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software, isAmmend, AmdYear, AmdPeriod);
        }
        /// <summary>
        /// The only overload that takes AnnPeriod; it calls ImportXL_fromGovttemp_New directly with
        /// ExecutionSource.Software.
        /// </summary>
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period, string fileExt, string SupplyType, bool isAmmend, string AmdYear, string AmdPeriod, int AnnPeriod)
        {
            return ImportXL_fromGovttemp_New(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software, isAmmend, AmdYear, AmdPeriod, AnnPeriod);
        }
        /// <summary>
        /// When no amendment year is given, the return year is used.
        /// </summary>
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool isAmmend)
        {
            return ImportXL_fromGovttemp(codeNo, year, Period, fileExt, SupplyType, src, isAmmend, year, "");
        }
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool isAmmend, string AmdYear)
        {
            return ImportXL_fromGovttemp(codeNo, year, Period, fileExt, SupplyType, src, isAmmend, AmdYear, "");
        }
        /// <summary>
        /// All the remaining overloads end here, with AnnPeriod 0.
        /// </summary>
        public DataTable ImportXL_fromGovttemp(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool isAmmend, string AmdYear, string AmdPeriod)
        {
            return ImportXL_fromGovttemp_New(codeNo, year, Period, fileExt, SupplyType, src, isAmmend, AmdYear, AmdPeriod, 0);
        }
    }
}
