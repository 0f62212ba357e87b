/*
 * Validates one imported voucher against GST return rules and fills in blanks on the voucher row
 * along the way. check_voucherValidations reads the source sheet row and the voucher row vRow, and
 * works out the sheet row number to report. It then runs checks keyed on tbltype, Period,
 * SupplyType and softTemp, and writes defaults for date, state, POS and reason back into vRow. It
 * asks ShowZeroInvoiceValueMsg whether a zero invoice value counts as an error. Each failed check
 * calls inserterror and validation carries on, so one row can yield several errors.
 * getbrinevikStatePos separately resolves a row's POS and state into a tilde-joined string of
 * code/name pairs.
 */
namespace Gst_XLimport
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Web;
    using Excel;

    public partial class ClsXLimport
    {
        /// <summary>
        /// Check Invoice validations in case of gstr1 excel & json file imports
        /// </summary>
        private void check_voucherValidations(string tbltype, string sheetname, string year, string Period, string partygstin, long lpcnt, DataRow row, DataRow vRow, string SupplyType, bool onlyImpb2cs, bool softTemp)
        {
            string vdate = "";
            string invno = "";
            string gstin = "";

            invno = vRow["VOUCHERNUMBER"]?.ToString() ?? "";
            gstin = vRow["GSTIN"]?.ToString() ?? "";
            // The GSTIN is stripped of every match of the regexStrAmt pattern and written back, so
            // the length and format checks below, and the stored value, use the stripped form.
            gstin = Regex.Replace(gstin, this.regexStrAmt, "");
            vRow["GSTIN"] = gstin;
            vdate = vRow["DATE"]?.ToString() ?? "";
            // When the sheet has a vchDate column, its value replaces the DATE from the voucher
            // row for all the date checks below.
            if (row.Table.Columns.Contains("vchDate"))
            { vdate = row["vchDate"]?.ToString() ?? ""; }
            // Offset added to lpcnt so errors point at the sheet row. The assignments run in order
            // and the last matching one wins. For example, Period "21" with startMxRow 5 and no
            // softTemp gives 6, unless _isAnx1orAnx2 is set, which then gives 2. With lpcnt 10 and
            // the default 4, errors are reported on row 14.
            int rxRowNo = 4;
            if (this.isAmazonEcom)
            {
                rxRowNo = 1;
            }
            if (this.isRowindex)
            {
                rxRowNo = 1;
            }
            if (this.startMxRow > 0)
            {
                rxRowNo = this.startMxRow;
            }
            if (Convert.ToInt16(Period) >= 21 && !softTemp)
            {
                rxRowNo = 6;
            }
            if (onlyImpb2cs)
            {
                if (softTemp)
                {
                    rxRowNo = 3;
                }
            }
            if (this._isAnx1orAnx2 && !softTemp)
            {
                rxRowNo = 2;
            }
            // A blank date is reported only for note and b2b tables, but every table then gets a
            // default date from getdefdate. When _isAmmend is set, that default uses _AmdYear
            // instead of year. The default keeps the Convert.ToDateTime calls below from working
            // on an empty string.
            if ((vdate == null) || (vdate == ""))
            {
                if ((tbltype == "cdnr") || (tbltype == "cdnur"))
                {
                    this.inserterror(sheetname, "Note/refund voucher date cannot be blank", "Note/refund voucher date", lpcnt + rxRowNo, row);
                }
                if (tbltype == "b2b")
                {
                    this.inserterror(sheetname, "Invoice date cannot be blank", "Invoice date", lpcnt + rxRowNo, row);
                }
                if (!this._isAmmend)
                {
                    vdate = this.getdefdate(Period, year);
                }
                else
                {
                    vdate = this.getdefdate(Period, this._AmdYear);
                }
                // For impg with Period 13 the stored DATE and REFERENCEDATE come from the shpdate
                // column. The local vdate still holds the default date, and that default is what
                // the later date checks test.
                if ((tbltype == "impg") && (Convert.ToInt32(Period) == 13))
                {
                    vRow["DATE"] = (row["shpdate"]?.ToString() ?? "");
                    vRow["REFERENCEDATE"] = (row["shpdate"]?.ToString() ?? "");
                }
                else
                {
                    vRow["DATE"] = vdate;
                    vRow["REFERENCEDATE"] = vdate;
                }
            }
            // Blank state and POS are filled from the state code in the first two GSTIN
            // characters, so a row with a GSTIN passes the two required-field checks that follow.
            if (gstin.Length >= 2)
            {
                if (vRow["STATENAME"].ToString() == "")
                {
                    vRow["STATENAME"] = this.getgststatenamebycode(gstin.ToString().Substring(0, 2), year);
                }
                if (vRow["POS"].ToString() == "")
                {
                    vRow["POS"] = this.getgststatenamebycode(gstin.ToString().Substring(0, 2), year);
                }
            }
            if ((vRow["STATENAME"].ToString() == "") && !this.isAmazonEcom)
            {
                this.inserterror(sheetname, "Please enter state", "state", lpcnt + rxRowNo, row);
            }
            if (vRow["POS"].ToString() == "")
            {
                this.inserterror(sheetname, "Please enter Pos", "Pos", lpcnt + rxRowNo, row);
            }

            // b2cl requires a POS that differs from the taxpayer's own state (_gstn_posName). The
            // comparison trims both values and ignores case.
            if ((tbltype.ToLower() == "b2cl") && (this._gstn_posName.Trim().ToUpper() == vRow["POS"].ToString().Trim().ToUpper()))
            {
                this.inserterror(sheetname, "Please enter correct Pos. In b2cl pos and party state cannot be same", "Pos", lpcnt + rxRowNo, row);
            }
            // vdate must be parseable by Convert.ToDateTime here. It is rejected if it falls after
            // _periodEndDate, or before _gstStartDate for non-note tables, or if its text contains
            // "1900".
            if (Convert.ToDateTime(vdate) > this._periodEndDate)
            {
                this.inserterror(sheetname, "Enter correct Date", "Date", lpcnt + rxRowNo, row);
            }
            if ((tbltype != "cdnr") && (tbltype != "cdnur") && (Convert.ToDateTime(vdate) < this._gstStartDate))
            {
                this.inserterror(sheetname, "Enter correct Date", "Date", lpcnt + rxRowNo, row);
            }
            if (vdate.Contains("1900"))
            {
                this.inserterror(sheetname, "Enter correct Date", "Date", lpcnt + rxRowNo, row);
            }
            // Only for Period "13": a date before the start of the financial year given by year is
            // reported, worded as a note or as an invoice by table.
            if ((Convert.ToDateTime(vdate) < this.getFYStartDate(Convert.ToInt32(year))) && (Period == "13"))
            {
                if ((tbltype == "cdnr") || (tbltype == "cdnur"))
                {
                    this.inserterror(sheetname, "Note is not related to current F.Y.", "Note date", lpcnt + rxRowNo, row);
                }
                else
                {
                    this.inserterror(sheetname, "Invoice is not related to current F.Y.", "Invoice date", lpcnt + rxRowNo, row);
                }
            }
            // For inward supplies with Period "13", a non-empty GSTIN must be exactly 15
            // characters and must then pass isvalidGSTIN.
            if (((SupplyType == "in") && (Period == "13")) && gstin.Length > 0)
            {
                if (gstin.Length > 15 || gstin.Length < 15)
                {
                    this.inserterror(sheetname, "Enter correct GSTIN =" + gstin, "GSTIN", lpcnt + rxRowNo, row);
                }
                else
                {
                    if (!this.isvalidGSTIN(gstin))
                    {
                        this.inserterror(sheetname, this.strGstinMsg, "GSTIN", lpcnt + rxRowNo, row);
                    }
                }
            }
            // Party names longer than 200 characters after trimming are rejected.
            if (vRow["PARTYLEDGERNAME"].ToString().Trim().Length > 200)
            {
                this.inserterror(sheetname, "Please enter correct Party Name", "Party Name", lpcnt + rxRowNo, row);
            }
            // Invoice numbers, other than on exempcmp, may be at most 16 characters and must pass
            // isvalidvno. A longer value gets only the length error.
            if (tbltype != "exempcmp")
            {
                if (invno.Length > 16)
                {
                    this.inserterror(sheetname, "enter correct invoice no. =" + invno, "invoice no.", lpcnt + rxRowNo, row);
                }
                else
                {
                    if (!this.isvalidvno(invno))
                    {
                        this.inserterror(sheetname, "enter correct invoice no. =" + invno + " special character or wrong format", "invoice no.", lpcnt + rxRowNo, row);
                    }
                }
            }
            // Original-invoice checks for notes run only outside Period "13" and only when
            // isCheckValidationOrgInvoice allows them for this year and period. They follow the
            // same 16-character and isvalidvno rules as the invoice number.
            if (Period != "13")
            {
                if ((tbltype == "cdnr") || (tbltype == "cdnur"))
                {
                    if (this.isCheckValidationOrgInvoice(year, Period))
                    {
                        if (vRow["DN_invNo"].ToString() == "" && !isAmazonEcom)
                        {
                            this.inserterror(sheetname, "Orginal Invoice No. cannot be blank", "Orginal Invoice No.", lpcnt + rxRowNo, row);
                        }
                        else
                        {
                            if (vRow["DN_invNo"].ToString().Length > 16)
                            {
                                this.inserterror(sheetname, "enter correct Orginal invoice no. =" + vRow["DN_invNo"].ToString(), "Orginal invoice no.", lpcnt + rxRowNo, row);
                            }
                            else
                            {
                                if (!this.isvalidvno(vRow["DN_invNo"].ToString()))
                                {
                                    this.inserterror(sheetname, "enter correct Orginal invoice no. =" + vRow["DN_invNo"].ToString() + " special character or wrong format", "Orginal invoice no.", lpcnt + rxRowNo, row);
                                }
                            }
                        }
                        // vdate is reused here for the original invoice date. A blank one is
                        // reported and replaced with the getdefdate value for _AmdYear, and the
                        // result is written back to DN_invDate. Neither happens for isAmazonEcom
                        // or _isAnx1orAnx2.
                        vdate = "";
                        vdate = vRow["DN_invDate"]?.ToString() ?? "";
                        if (!isAmazonEcom && !this._isAnx1orAnx2)
                        {
                            if ((vdate == null) || (vdate == ""))
                            {
                                this.inserterror(sheetname, "invoice/advance receipt date cannot be blank", "invoice/advance receipt date", lpcnt + rxRowNo, row);
                                vdate = this.getdefdate(Period, this._AmdYear);
                            }
                            vRow["DN_invDate"] = vdate;
                        }
                    }
                }
                // In the soft template, a row with both the party name and the buyer's tax number
                // blank is reported, unless ExtraParm equals the one value excluded here.
                if ((softTemp && (vRow["PARTYLEDGERNAME"].ToString() == "")) && ((vRow["BASICBUYERSSALESTAXNO"].ToString() == "") && (this.ExtraParm != "FlipkartConso")))
                {
                    this.inserterror(sheetname, "Mandatory field cannot be blank", "Name of Receipent", lpcnt + rxRowNo, row);
                }
            }
            // Applies to every supply type: a non-empty GSTIN must be exactly 15 characters. The
            // isvalidGSTIN format check runs here only outside Period "13"; for inward rows in
            // Period "13" the block above already ran it.
            if (gstin.Length > 0)
            {
                if (gstin.Length > 15 || gstin.Length < 15)
                {
                    this.inserterror(sheetname, "Enter correct GSTIN =" + gstin, "GSTIN", lpcnt + rxRowNo, row);
                }
                else if ((Period != "13") && !this.isvalidGSTIN(gstin))
                {
                    this.inserterror(sheetname, this.strGstinMsg, "GSTIN", lpcnt + rxRowNo, row);
                }
            }
            // A zero invoice value is checked only for these five tables. The inner condition
            // skips just the pairing of _isAnx1orAnx2 with imps. Whether zero counts as an error
            // comes from ShowZeroInvoiceValueMsg; outside Period "13", amendments and isAmazonEcom
            // rows are also exempt.
            if ((tbltype == "b2b") || (((tbltype == "b2bur") || (tbltype == "imps") || (tbltype == "impg")) || (tbltype == "b2cl")))
            {

                if (this.checkDec(vRow["VAL"].ToString()) == 0M)
                {
                    if (!_isAnx1orAnx2 || !(tbltype == "imps"))
                    {
                        string chk_inv = this.ShowZeroInvoiceValueMsg(SupplyType, row);
                        if (Period == "13")
                        {
                            if (chk_inv == "Y")
                            {
                                this.inserterror(sheetname, "Enter invoice value", "invoice value", lpcnt + rxRowNo, row);
                            }
                        }
                        else
                        {
                            if (!(this._isAmmend) && (!isAmazonEcom) && (chk_inv == "Y"))
                            {
                                this.inserterror(sheetname, "Enter invoice value", "invoice value", lpcnt + rxRowNo, row);
                            }
                        }
                    }
                }
            }
            // A negative invoice value is reported for every table except b2c, b2cs and exemp, and
            // never when CheckXLinvvalue is set.
            if ((((tbltype != "b2c") && (tbltype != "b2cs")) && (tbltype != "exemp")) && ((this.checkDec(vRow["VAL"].ToString()) < 0M) && !this.CheckXLinvvalue))
            {
                this.inserterror(sheetname, "Enter Correct invoice value", "invoice value", lpcnt + rxRowNo, row);
            }
            // Required-field rules differ by template. Outside softTemp, b2b and cdnr need both
            // GSTIN and number, while exp and b2cl need a number. In softTemp any table needs a
            // number unless isAmazonEcom, and the message names a note or an invoice by table.
            if (!softTemp)
            {
                if ((tbltype == "b2b") || (tbltype == "cdnr"))
                {
                    if (gstin.Length == 0)
                    {
                        this.inserterror(sheetname, "Enter GSTIN", "GSTIN", lpcnt + rxRowNo, row);
                    }
                    if (invno.Length == 0)
                    {
                        if (tbltype == "b2b")
                        {
                            this.inserterror(sheetname, "Invoice No. cannot be blank", "invoice no.", lpcnt + rxRowNo, row);
                        }
                        else
                        {
                            this.inserterror(sheetname, "Note No. cannot be blank", "Note No.", lpcnt + rxRowNo, row);

                        }
                    }
                }
                if (((tbltype == "exp") || (tbltype == "b2cl")) && (invno.Length == 0))
                {
                    this.inserterror(sheetname, "Invoice No. cannot be blank", "invoice no.", lpcnt + rxRowNo, row);
                }
            }
            else
            {
                if (softTemp && invno.Length == 0 && !isAmazonEcom)
                {
                    if ((tbltype == "cdnur") || (tbltype == "cdnr"))
                    {
                        this.inserterror(sheetname, "Note No. cannot be blank", "Note no.", lpcnt + rxRowNo, row);
                    }
                    else
                    {
                        this.inserterror(sheetname, "Invoice No. cannot be blank", "invoice no.", lpcnt + rxRowNo, row);
                    }
                }
            }

            // Only the exact upper-case values "Y" and "N" are accepted, so "y" is rejected. A
            // rejected value is cleared before it is reported.
            if (row.Table.Columns.Contains("IndRevCharge") && ((vRow["IndRevCharge"].ToString() != "Y") && (vRow["IndRevCharge"].ToString() != "N")))
            {
                vRow["IndRevCharge"] = "";
                this.inserterror(sheetname, "Enter Correct Reverse Charge only in Y/N", "Reverse Charge", lpcnt + rxRowNo, row);
            }
            // The checks in this block apply only outside Period "13".
            if (Period != "13")
            {
                // An e-commerce GSTIN over 15 characters is reported and then cleared, so it is
                // not carried forward.
                if (vRow["GSTINecom"].ToString().Length > 15)
                {
                    this.inserterror(sheetname, "Enter Correct Ecommerce GSTIN", "Ecommerce GSTIN", lpcnt + rxRowNo, row);
                    vRow["GSTINecom"] = "";
                }
                // A blank reason defaults to the first listed reason, so only a non-blank value
                // that matches none of the seven literals is reported. Matching trims and ignores
                // case.
                if (vRow["rsn"].ToString() == "")
                {
                    vRow["rsn"] = "01-Sales Return";
                }
                if (((((((((vRow["rsn"].ToString() != "") && (vRow["rsn"].ToString().Trim().ToLower() != ("01-Sales Return").Trim().ToLower())) && (vRow["rsn"].ToString().Trim().ToLower() != ("02-Post Sale Discount").Trim().ToLower()))
                    && (vRow["rsn"].ToString().Trim().ToLower() != ("03-Deficiency in services").Trim().ToLower())) && (vRow["rsn"].ToString().Trim().ToLower() != ("04-Correction in Invoice").Trim().ToLower()))
                    && (vRow["rsn"].ToString().Trim().ToLower() != ("05-Change in POS").Trim().ToLower())) && (vRow["rsn"].ToString().Trim().ToLower() != ("06-Finalization of Provisional assessmen").Trim().ToLower()))
                    && (vRow["rsn"].ToString().Trim().ToLower() != ("07-Others").Trim().ToLower())))
                {
                    this.inserterror(sheetname, "Enter Reason for issnuing document", "Reason for issnuing document", lpcnt + rxRowNo, row);
                }
                // The shipping bill date is normalised through checkDate. A blank or unparseable
                // result is an error only for impg.
                if (row.Table.Columns.Contains("PortCode"))
                {
                    if (SupplyType == "out")
                    {
                        row["PortCode"] = row["PortCode"]?.ToString() ?? "";
                    }
                    string strDt = "";
                    strDt = this.checkDate(vRow["BillDate"]?.ToString() ?? "");
                    if ((strDt == null) || (strDt == ""))
                    {
                        if (tbltype == "impg")
                        {
                            this.inserterror(sheetname, "Shipping bill date cannot be blank", "Shipping bill date", lpcnt + rxRowNo, row);
                        }
                    }
                }
                // Non-digits are stripped and the lengths compared. The number fails if more than
                // 7 digits remain, if none remain, or if anything was stripped. For example,
                // "SB123" becomes "123", and 3 is not 5, so it is reported; "1234567" passes and
                // "12345678" fails.
                if (vRow["BillNo"].ToString() != "")
                {
                    string chktext = vRow["BillNo"].ToString();
                    string strPattern = "[^0-9]";
                    int TextLen = chktext.Length;
                    chktext = Regex.Replace(chktext, strPattern, "");
                    if (chktext.Length > 7)
                    {
                        this.inserterror(sheetname, "Shipping Bill No. should be max 7 digit numeric only.", "Shipping Bill No.", lpcnt + rxRowNo, row);
                    }
                    else if (chktext.Length == 0)
                    {
                        this.inserterror(sheetname, "Shipping Bill No. should be max 7 digit numeric only.", "Shipping Bill No.", lpcnt + rxRowNo, row);
                    }
                    else if (chktext.Length != TextLen)
                    {
                        this.inserterror(sheetname, "Shipping Bill No. should be max 7 digit numeric only.", "Shipping Bill No.", lpcnt + rxRowNo, row);
                    }
                }
                // The receiver GSTIN may not equal the filer's own GSTIN passed in as partygstin.
                // The check is skipped when either value is empty.
                if ((gstin.Length > 0) && ((partygstin.Length > 0) && (gstin == partygstin)))
                {
                    this.inserterror(sheetname, "Receiver GSTIN can''t be same as Taxpayer GSTIN", "GSTIN", lpcnt + rxRowNo, row);
                }
                // An EOU or SEZ party type, compared without case, needs a GSTIN and may not have
                // the POS OVERSEAS.
                if (vRow["PARTYTYPE"].ToString() != "")
                {
                    if ((vRow["PARTYTYPE"].ToString().ToUpper() == "EOU".ToUpper()) || (vRow["PARTYTYPE"].ToString().ToUpper() == "SEZ".ToUpper()))
                    {
                        if (gstin == "")
                        {
                            this.inserterror(sheetname, "GSTIN is mandatory in case of category is EOU/SEZ.", "GSTIN", lpcnt + rxRowNo, row);
                        }
                    }
                    if (vRow["Pos"].ToString().ToLower() == "OVERSEAS".ToLower())
                    {
                        if ((vRow["PARTYTYPE"].ToString().ToUpper() == "EOU".ToUpper()) || (vRow["PARTYTYPE"].ToString().ToUpper() == "SEZ".ToUpper()))
                        {
                            this.inserterror(sheetname, "In case of category is EOU/SEZ pos overseas not allowed.", "Pos", lpcnt + rxRowNo, row);
                        }
                    }
                }
                if (vRow["Pos"].ToString() == "")
                {
                    this.inserterror(sheetname, "Enter POS", "POS", lpcnt + rxRowNo, row);
                }
                // Because this block excludes Period "13", the state is required here only for
                // periods above 12 other than 13, for example 21.
                if ((Convert.ToInt32(Period) > 12) && (vRow["STATENAME"].ToString() == ""))
                {
                    this.inserterror(sheetname, "Enter State", "State", lpcnt + rxRowNo, row);
                }
            }

            // For notes, the note date may not be earlier than the original invoice date. The
            // original date is read from InvDate, or from OrgInvDate in the soft template. Each
            // present column is first normalised to a string.
            if ((tbltype == "cdnr") || (tbltype == "cdnur"))
            {
                string strDt = "";
                string invDt = "";
                DateTime noteDate = default(DateTime);
                DateTime invDate = default(DateTime);
                if (row.Table.Columns.Contains("NoteDate"))
                {
                    row["NoteDate"] = (row["NoteDate"]?.ToString() ?? "");
                }
                if (!softTemp && row.Table.Columns.Contains("InvDate"))
                {
                    row["InvDate"] = (row["InvDate"]?.ToString() ?? "");
                }
                if (softTemp && row.Table.Columns.Contains("OrgInvDate"))
                {
                    row["OrgInvDate"] = (row["OrgInvDate"]?.ToString() ?? "");
                }


                // strDt and invDt start as "" and act only as flags. Each is set to null when its
                // column is missing, blank or rejected by checkDate. The comparison below
                // therefore runs only when both dates parsed.
                if (row.Table.Columns.Contains("NoteDate"))
                {
                    if (row["NoteDate"].ToString() != "" && this.checkDate(row["NoteDate"].ToString()) != null)
                    {
                        noteDate = Convert.ToDateTime(this.checkDate(row["NoteDate"].ToString()));
                    }
                    else
                    {
                        strDt = null;
                    }
                }
                else
                {
                    strDt = null;
                }

                if (!softTemp)
                {
                    if (row.Table.Columns.Contains("InvDate"))
                    {
                        if (row["InvDate"].ToString() != "" && this.checkDate(row["InvDate"].ToString()) != null)
                        {
                            invDate = Convert.ToDateTime(this.checkDate(row["InvDate"].ToString()));
                        }
                        else
                        {
                            invDt = null;
                        }
                    }
                    else
                    {
                        invDt = null;
                    }
                }
                else
                {
                    if (row.Table.Columns.Contains("OrgInvDate"))
                    {
                        if (row["OrgInvDate"].ToString() != "" && this.checkDate(row["OrgInvDate"].ToString()) != null)
                        {
                            invDate = Convert.ToDateTime(this.checkDate(row["OrgInvDate"].ToString()));
                        }
                        else
                        {
                            invDt = null;
                        }
                    }
                    else
                    {
                        invDt = null;
                    }
                }

                // A note to a registered party, one with a non-empty GSTIN, may not have OVERSEAS
                // as its POS or state.
                if (gstin.Length > 0)
                {
                    if (vRow["Pos"].ToString().ToLower() == "OVERSEAS".ToLower())
                    {
                        this.inserterror(sheetname, "Please Enter correct pos", "pos", lpcnt + rxRowNo, row);
                    }
                    if (vRow["STATENAME"].ToString().ToLower() == "OVERSEAS".ToLower())
                    {
                        this.inserterror(sheetname, "Please Enter correct State", "State", lpcnt + rxRowNo, row);
                    }
                }
                if (invDt != null && strDt != null)
                {
                    if (noteDate < invDate)
                    {
                        this.inserterror(sheetname, "Date of note (" + noteDate.ToString("dd/MMM/yyyy") + ") cannot be less than invoice date (" + invDate.ToString("dd/MMM/yyyy") + ")", "Note date", lpcnt + rxRowNo, row);
                    }
                }
            }
        }

        /// <summary>
        /// Check whether to show the zero invoice value message in case of gstr1.
        /// </summary>
        private string ShowZeroInvoiceValueMsg(string SupplyType, DataRow row)
        {
            // Returns "Y" when a zero invoice value should be reported and "N" when it should not.
            // For inward supplies the answer is "N" only when CheckXLinvvalue is set.
            string strMsg = "Y";
            decimal dTaxValue = 0;
            if (SupplyType == "in")
            {
                if (this.CheckXLinvvalue)
                {
                    strMsg = "N";
                }
                return strMsg;
            }
            // For outward supplies a zero value matters only if there is taxable value. For
            // example, InvTaxValue "500" gives "Y", while "0", a blank value or a missing column
            // gives "N". Appending "" turns a null cell text into an empty string before checkDec.
            // CheckXLinvvalue always forces "N".
            if (row.Table.Columns.Contains("InvTaxValue"))
            {
                dTaxValue = this.checkDec(row["InvTaxValue"]?.ToString() + "");
            }
            if (dTaxValue > 0)
            {
                strMsg = "Y";
            }
            else
            {
                strMsg = "N";
            }
            if ((strMsg == "Y") && this.CheckXLinvvalue)
            {
                strMsg = "N";
            }
            return strMsg;
        }

        /// <summary>
        /// Get valid state & pos information in case of gstr1 and gstr2 excel import.
        /// </summary>
        private string getbrinevikStatePos(DataRow row, string year, string MainParty_StateName)
        {
            // Returns POS code~POS name~state code~state name. Every path ends with four
            // tilde-separated slots, and a slot left empty means no match.
            string gststateBypos = "";
            string gststateByst = "";
            // A blank POS is filled from the row's StateName for outward supplies, or from
            // MainParty_StateName for inward ones, before it is resolved.
            if (((row["Pos"].ToString().Trim() == "") && (this._SupplyType == "out")) && (row.Table.Columns.Contains("StateName") && (row["Pos"].ToString().Trim() == "")))
            {
                row["Pos"] = row["StateName"]?.ToString() ?? "";
            }
            if ((row["Pos"].ToString().Trim() == "") && (this._SupplyType == "in"))
            {
                row["Pos"] = MainParty_StateName;
            }
            string ps = row["POS"].ToString().Trim();
            // A value such as "27-Name" is reduced to the part before the first '-' and turned
            // into a name with getgststatenamebycode. A value of two characters or fewer is
            // treated as a code and joined as name~code.
            ps = (ps.Contains("-") ? this.getgststatenamebycode(ps.Split(new char[] { '-' })[0], year) : ps);
            if (ps.Length <= 2)
            {
                gststateBypos = this.getgststatenamebycode(ps, year);
                if (gststateBypos != "")
                {
                    gststateBypos = gststateBypos + "~" + ps;
                }
            }
            else
            {
                gststateBypos = this.getgststatebyName(ps, year);
            }
            if (gststateBypos.Length > 0)
            {
                // Swaps the two parts so the string reads code~name. This needs the lookup result
                // to contain a '~'; when nothing matched, the placeholder "~" keeps two empty
                // slots.
                gststateBypos = gststateBypos.Split(new char[] { '~' })[1] + "~" + gststateBypos.Split(new char[] { '~' })[0];
            }
            else
            {
                gststateBypos = "~";
            }
            // StateName is resolved the same way as POS, and a match appends its code~name after
            // the POS pair.
            string ps1 = row.Table.Columns.Contains("StateName") ? row["StateName"].ToString().Trim() : "";
            ps1 = (ps1.Contains("-") ? this.getgststatenamebycode(ps1.Split(new char[] { '-' })[0], year) : ps1);
            if (ps1.Length <= 2)
            {
                gststateByst = this.getgststatenamebycode(ps1, year);
                if (gststateByst != "")
                {
                    gststateByst = gststateByst + "~" + ps1;
                }
            }
            else
            {
                gststateByst = this.getgststatebyName(ps1, year);
            }
            if (gststateByst.Length > 0)
            {
                gststateBypos = gststateBypos + "~" + gststateByst.Split(new char[] { '~' })[1] + "~" + gststateByst.Split(new char[] { '~' })[0];
            }
            else
            {
                // With no state match, getSatePosBySupplytype derives the state from the POS code
                // and the main party's code and name from getgststatebyName. It is called only
                // when both tilde strings have at least two parts.
                string party_statecode = this.getgststatebyName(MainParty_StateName, year);
                if ((gststateBypos.Split(new char[] { '~' }).Length > 1) && (party_statecode.Split(new char[] { '~' }).Length > 1))
                {
                    gststateByst = this.getSatePosBySupplytype(row, gststateBypos.Split(new char[] { '~' })[1], gststateByst.Split(new char[] { '~' })[0], party_statecode.Split(new char[] { '~' })[0], party_statecode.Split(new char[] { '~' })[1]);
                }
                if (gststateByst.Length > 0)
                {
                    gststateBypos = gststateBypos + "~" + gststateByst.Split(new char[] { '~' })[1] + "~" + gststateByst.Split(new char[] { '~' })[0];
                }
                else
                {
                    // The last fallback takes the state from the first two GSTIN characters, when
                    // the GSTIN is longer than 2. Otherwise "~~" is appended so callers still get
                    // four slots.
                    if (row.Table.Columns.Contains("GSTIN"))
                    {
                        if (row["GSTIN"].ToString().Trim().Length > 2)
                        {
                            gststateByst = this.getgststatenamebycode(row["GSTIN"].ToString().Trim().Substring(0, 2), year);
                            if (gststateByst.Length > 0)
                            {
                                if (gststateBypos.Split(new char[] { '~' }).Length > 1)
                                {
                                    gststateBypos = gststateBypos.Split(new char[] { '~' })[0] + "~" + gststateBypos.Split(new char[] { '~' })[1] + "~" + row["GSTIN"].ToString().Trim().Substring(0, 2) + "~" + gststateByst;
                                }
                                else
                                {
                                    gststateBypos = row["GSTIN"].ToString().Trim().Substring(0, 2) + "~" + gststateByst + "~" + row["GSTIN"].ToString().Trim().Substring(0, 2) + "~" + gststateByst;
                                }
                            }
                            else
                            {
                                gststateBypos = gststateBypos + "~~";
                            }
                        }
                        else
                        {
                            gststateBypos = gststateBypos + "~~";
                        }
                    }
                    else
                    {
                        gststateBypos = gststateBypos + "~~";
                    }
                }
            }
            return gststateBypos;
        }
    }
}
