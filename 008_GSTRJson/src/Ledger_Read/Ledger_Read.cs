/*
 * Reads the ledger JSON string given to the constructor and writes its balances and transaction
 * rows through the stored procedure usp_gst_CashLedger. Each public readledger method deserializes
 * the string into its own LedgerJson root type and derives a period. For each balance or row it
 * copies amounts and text into instance fields, then calls saveDataintable, which turns the
 * fields' current values into procedure parameters. These fields are not cleared between rows or
 * calls, so one a method leaves unassigned keeps its earlier value on the same instance. Save
 * errors become messages; every save still runs and the first message is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using EvraNia.Function;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Data.Common;
using System.Globalization;
using EvraNia.CommFunctions;
namespace Ledger_Read
{
    public class Ledger_Read
    {

        /// <summary>
        /// Running index into paramValues while the parameter loop fills it; it is reset to 0
        /// before each loop.
        /// </summary>
        private int lpi;
        string strParm = "";
        public string Jsonstr;
        /// <summary>
        /// Replaced by a fresh dictionary at the start of each save or delete, so no parameters
        /// carry over from a previous call. Add throws on a duplicate key, and the surrounding
        /// catch turns that into a returned message.
        /// </summary>
        private Dictionary<string, string> dicParam = new Dictionary<string, string>();
        /// <summary>
        /// Overwritten with new dataConnSQL(DBID, yr) just before each execution, so each call runs
        /// on an instance built from the current DBID and that call's year.
        /// </summary>
        dataConnSQL dcngst = new dataConnSQL();
        /// <summary>
        /// Reads GatewayId from the current web session through Convert.ToInt16, so a non-numeric
        /// value or one outside -32768..32767 throws. Without an HTTP context or a session value it
        /// returns 16.
        /// </summary>
        public static int DBID
        {
            get
            {

                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Session["GatewayId"] != null)
                {
                    return Convert.ToInt16(System.Web.HttpContext.Current.Session["GatewayId"]);
                }
                return 16;
            }
        }
        /// <summary>
        /// Filled by decimal.TryParse, which yields 0 for a value that does not parse, so a
        /// malformed amount is saved as 0 rather than raising an error. Only
        /// readledger_Taxliability sets the _Total fields, and only it and readledger_utilitycash
        /// set interest, penalty, fees and other; other methods send whatever these last held.
        /// </summary>
        decimal IGST_tax = 0, IGST_intrest = 0, IGST_Panelty = 0, IGST_Fees = 0, IGST_Other = 0, IGST_Total = 0;
        decimal CGST_tax = 0, CGST_intrest = 0, CGST_Panelty = 0, CGST_Fees = 0, CGST_Other = 0, CGST_Total = 0;
        decimal SGST_tax = 0, SGST_intrest = 0, SGST_Panelty = 0, SGST_Fees = 0, SGST_Other = 0, SGST_Total = 0;
        decimal Cess_tax = 0, Cess_intrest = 0, Cess_Panelty = 0, Cess_Fees = 0, Cess_Other = 0, Cess_Total = 0;

        /// <summary>
        /// Text for the current row. Refno, CashDate and trantype go out only on QryTyp "9" saves,
        /// with CashDate skipped when empty; Description1 goes out on every save.
        /// </summary>
        string Refno = "";
        string CashDate = "";
        string trantype = "";
        string Description1 = "";
        string returnPeriod = "";
        /// <summary>
        /// TaxPeriod and TaxPrdYear are set only by readledger_ITC, from a ret_period's first two
        /// and next four characters. Every save sends them, so other methods pass the last values
        /// held.
        /// </summary>
        string TaxPeriod = "";
        string TaxPrdYear = "";
        /// <summary>
        /// Set only by the five-argument readledger_ITC and sent with every save and delete, so
        /// calls made afterwards on the same instance carry the same value; it starts as an empty
        /// string.
        /// </summary>
        string _Gstr3B = "";


        /// <summary>
        /// Only stores the JSON; nothing is parsed until a readledger method runs. Each method
        /// parses the same string again, so one instance can be read into several shapes.
        /// </summary>
        public Ledger_Read(string jsonstr)
        {
            Jsonstr = jsonstr;
        }
         
        /// <summary>
        /// Stores every liability detail from the op_liab list with QryTyp "9". Returns the message
        /// from the first failed save, or an empty string when every save succeeds.
        /// </summary>
        public string readledger_utilitycash(int yr, string codeNo, string ledgerType)
        {

            string _val = "";

            // Formatting affects only serializing and has no effect on this parse.
            // NullValueHandling.Ignore makes JSON nulls leave a property at its default instead of
            // assigning null.
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
            jsonSettings.NullValueHandling = NullValueHandling.Ignore;

            // Malformed JSON throws from here straight to the caller, because no try surrounds the
            // parse.
            LedgerJson_UtilityCash.RootObject root = Newtonsoft.Json.JsonConvert.DeserializeObject<LedgerJson_UtilityCash.RootObject>(Jsonstr, jsonSettings);

            string prd = "";
            string str = "";
            if (root != null)
            {
                // prd is characters 4 and 5 of tax_prd, e.g. "123456" gives "56"; a shorter value
                // leaves prd empty.
                str = root.tax_prd.ToString();
                if (str.Length >= 6)
                { prd = str.Substring(4, 2); }
            }

                // An empty or "null" JSON input gives a null root and skips this block.
                if (root != null && root.op_liab != null)
                {
                for (int i = 0; i < root.op_liab.Count; i++)
                    {

                        // Each op_liab entry's liab_prd replaces prd for its own details. One
                        // shorter than six characters keeps the prd of the previous entry or of
                        // tax_prd.
                        str = root.op_liab[i].liab_prd;
                        if (str.Length >= 6)
                        { prd = str.Substring(4, 2); }

                        for (int j = 0; j < root.op_liab[i].liab_dtls.Count; j++)
                        {

                            Refno = root.op_liab[i].liab_dtls[j].liab_id.ToString();


                            // Only the five components per head are parsed and the _Total fields
                            // are not set. CashDate, trantype and Description1 are not assigned,
                            // although the QryTyp "9" save sends them, so earlier values on this
                            // instance go out with each detail.
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cgst.tx.ToString(), out CGST_tax);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cgst.intr.ToString(), out CGST_intrest);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cgst.pen.ToString(), out CGST_Panelty);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cgst.fee.ToString(), out CGST_Fees);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cgst.oth.ToString(), out CGST_Other);

                            decimal.TryParse(root.op_liab[i].liab_dtls[j].igst.tx.ToString(), out IGST_tax);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].igst.intr.ToString(), out IGST_intrest);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].igst.pen.ToString(), out IGST_Panelty);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].igst.fee.ToString(), out IGST_Fees);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].igst.oth.ToString(), out IGST_Other);

                            decimal.TryParse(root.op_liab[i].liab_dtls[j].sgst.tx.ToString(), out SGST_tax);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].sgst.intr.ToString(), out SGST_intrest);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].sgst.pen.ToString(), out SGST_Panelty);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].sgst.fee.ToString(), out SGST_Fees);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].sgst.oth.ToString(), out SGST_Other);

                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cess.tx.ToString(), out Cess_tax);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cess.intr.ToString(), out Cess_intrest);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cess.pen.ToString(), out Cess_Panelty);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cess.fee.ToString(), out Cess_Fees);
                            decimal.TryParse(root.op_liab[i].liab_dtls[j].cess.oth.ToString(), out Cess_Other);

                            // A failed save does not stop the loop: KeepFirstError keeps the
                            // earliest message while later details are still saved.
                            _val = KeepFirstError(_val, saveDataintable(yr, codeNo, prd, ledgerType, "9"));

                        }
                    }
                }

            return _val;

        }

        /// <summary>
        /// Walks op_liab and liab_dtls like readledger_utilitycash, but each detail carries only
        /// one tax amount per head, so interest, penalty, fees, other and total keep their previous
        /// values when saved.
        /// </summary>
        public string readledger_utilityITC(int yr, string codeNo, string ledgerType)
        {

            string _val = "";

            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
            jsonSettings.NullValueHandling = NullValueHandling.Ignore;

            LedgerJson_UtilityITC.RootObject root = Newtonsoft.Json.JsonConvert.DeserializeObject<LedgerJson_UtilityITC.RootObject>(Jsonstr, jsonSettings);

            string prd = "";
            string str = "";
            if (root != null)
            {
                str = root.tax_prd.ToString();
                if (str.Length >= 6)
                { prd = str.Substring(4, 2); }
            }


            if (root != null && root.op_liab != null)
            {
                for (int i = 0; i < root.op_liab.Count; i++)
                {

                    str = root.op_liab[i].liab_prd;
                    if (str.Length >= 6)
                    { prd = str.Substring(4, 2); }

                    for (int j = 0; j < root.op_liab[i].liab_dtls.Count; j++)
                    {

                        Refno = root.op_liab[i].liab_dtls[j].liab_id.ToString();


                        // An amount that does not parse sets that head's tax to 0 rather than
                        // keeping the previous detail's value.
                        decimal.TryParse(root.op_liab[i].liab_dtls[j].cgst_tx.ToString(), out CGST_tax);
                        decimal.TryParse(root.op_liab[i].liab_dtls[j].igst_tx.ToString(), out IGST_tax);
                        decimal.TryParse(root.op_liab[i].liab_dtls[j].sgst_tx.ToString(), out SGST_tax);
                        decimal.TryParse(root.op_liab[i].liab_dtls[j].cess_tx.ToString(), out Cess_tax);

                        _val = KeepFirstError(_val, saveDataintable(yr, codeNo, prd, ledgerType, "9"));

                    }
                }
            }

            return _val;
        }

        /// <summary>
        /// Passes "0" as Gstr3B, so calling this overload also overwrites any value set by an
        /// earlier five-argument call.
        /// </summary>
        public string readledger_ITC(int yr, string codeNo, string ledgerType,int period)
        {
            return readledger_ITC(yr, codeNo, ledgerType, period, "0");
        }

        /// <summary>
        /// Saves in a fixed order: first the provisional balance under "Prov_" plus ledgerType,
        /// then the closing and opening balances with QryTyp "8", then each transaction row with
        /// QryTyp "9". Every save reuses the four tax fields, and each step overwrites them.
        /// </summary>
        public string readledger_ITC(int yr, string codeNo, string ledgerType,int period, string Gstr3B)
        {

            string _val = "";
            // Stored before the parse, so it applies to every save below and stays set after an
            // early return.
            _Gstr3B = Gstr3B;
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
            jsonSettings.NullValueHandling = NullValueHandling.Ignore;

            LedgerJson_ITC.RootObject root = Newtonsoft.Json.JsonConvert.DeserializeObject<LedgerJson_ITC.RootObject>(Jsonstr, jsonSettings);

            string prd = "";
             
            if (root != null)
            {
                string str1 = root.itcLdgDtls.fr_dt;
                string str2 = root.itcLdgDtls.fr_dt;

                // A status containing "no record" in any letter case ends the method with an empty
                // string before anything is saved, so neither rows nor an error are reported.
                if (root.itcLdgDtls.status != null && (root.itcLdgDtls.status.ToString().ToLower().Contains("no record")))
                {
                     
                    return "";
                }
                // Unlike the other methods, prd here comes from the period argument with no
                // padding, so 7 is sent as "7", not "07".
                prd=period.ToString();
             }
            if (root == null)
            {
                return _val;
            }

            // Only entry 0 of provCrdBal is saved; any further entries are not read.
            if (root.provCrdBalList != null && root.provCrdBalList.provCrdBal != null)
            {
                if (root.provCrdBalList.provCrdBal.Count > 0)
                {
                    decimal.TryParse(root.provCrdBalList.provCrdBal[0].cgstProCrBal.ToString(), out CGST_tax);
                    decimal.TryParse(root.provCrdBalList.provCrdBal[0].igstProCrBal.ToString(), out IGST_tax);
                    decimal.TryParse(root.provCrdBalList.provCrdBal[0].sgstProCrBal.ToString(), out SGST_tax);
                    decimal.TryParse(root.provCrdBalList.provCrdBal[0].cessProCrBal.ToString(), out Cess_tax);
                    // A ret_period of at least six characters gives TaxPeriod from characters 0-1
                    // and TaxPrdYear from 2-5, e.g. "123456" gives "12" and "3456". A shorter one
                    // leaves both at their previous values.
                    if (root.provCrdBalList.provCrdBal[0].ret_period.ToString().Length >= 6)
                    {
                        TaxPeriod = root.provCrdBalList.provCrdBal[0].ret_period.ToString().Substring(0, 2);
                    }
                    if (root.provCrdBalList.provCrdBal[0].ret_period.ToString().Length >= 6)
                    {
                        TaxPrdYear = root.provCrdBalList.provCrdBal[0].ret_period.ToString().Substring(2, 4);
                    }
                    Description1 = "Closing Balance";
                    _val = KeepFirstError(_val, saveDataintable(yr, codeNo, prd, "Prov_" + ledgerType, "8"));
                }
            }

            // The closing balance is saved before the opening one. Refno, CashDate and trantype
            // are not sent for QryTyp "8", so apart from the amounts only Description1 differs
            // between these two saves.
            if (root.itcLdgDtls.cl_bal != null)
            {
                decimal.TryParse(root.itcLdgDtls.cl_bal.cgstTaxBal.ToString(), out CGST_tax);
                decimal.TryParse(root.itcLdgDtls.cl_bal.igstTaxBal.ToString(), out IGST_tax);
                decimal.TryParse(root.itcLdgDtls.cl_bal.sgstTaxBal.ToString(), out SGST_tax);
                decimal.TryParse(root.itcLdgDtls.cl_bal.cessTaxBal.ToString(), out Cess_tax);

                Description1 = "Closing Balance";
                _val = KeepFirstError(_val, saveDataintable(yr, codeNo, prd, ledgerType, "8"));
            }

            if (root.itcLdgDtls.op_bal != null)
            {
                decimal.TryParse(root.itcLdgDtls.op_bal.cgstTaxBal.ToString(), out CGST_tax);
                decimal.TryParse(root.itcLdgDtls.op_bal.igstTaxBal.ToString(), out IGST_tax);
                decimal.TryParse(root.itcLdgDtls.op_bal.sgstTaxBal.ToString(), out SGST_tax);
                decimal.TryParse(root.itcLdgDtls.op_bal.cessTaxBal.ToString(), out Cess_tax);
                Description1 = "Opening Balance";
                _val = KeepFirstError(_val, saveDataintable(yr, codeNo, prd, ledgerType, "8"));
            }
            // Each transaction row sets all text fields and the four tax amounts before its QryTyp
            // "9" save. TaxPeriod and TaxPrdYear change only when ret_period has at least six
            // characters.
            if (root.itcLdgDtls.tr != null)
            {
                for (int i = 0; i < root.itcLdgDtls.tr.Count; i++)
                {

                    returnPeriod = root.itcLdgDtls.tr[i].ret_period;
                    // CashDate is later parsed with Convert.ToDateTime as a day-first date,
                    // so a date in another order is misread or fails the save.
                    CashDate = root.itcLdgDtls.tr[i].dt;
                    Refno = root.itcLdgDtls.tr[i].ref_no;
                    Description1 = root.itcLdgDtls.tr[i].desc;
                    trantype = root.itcLdgDtls.tr[i].tr_typ;

                    if (root.itcLdgDtls.tr[i].ret_period.ToString().Length >= 6)
                    {
                        TaxPeriod = root.itcLdgDtls.tr[i].ret_period.ToString().Substring(0, 2);
                    }
                    if (root.itcLdgDtls.tr[i].ret_period.ToString().Length >= 6)
                    {
                        TaxPrdYear = root.itcLdgDtls.tr[i].ret_period.ToString().Substring(2, 4);
                    }
                    decimal.TryParse(root.itcLdgDtls.tr[i].cgstTaxAmt.ToString(), out CGST_tax);
                    decimal.TryParse(root.itcLdgDtls.tr[i].igstTaxAmt.ToString(), out IGST_tax);
                    decimal.TryParse(root.itcLdgDtls.tr[i].sgstTaxAmt.ToString(), out SGST_tax);
                    decimal.TryParse(root.itcLdgDtls.tr[i].cessTaxAmt.ToString(), out Cess_tax);

                    _val = KeepFirstError(_val, saveDataintable(yr, codeNo, prd, ledgerType, "9"));

                }
            }

            return _val;
        }
         
      
        /// <summary>
        /// Saves the overdue block as one balance row, then each Tr row, filling all six fields per
        /// head including totals. prd comes from characters 4-5 of tax_prd.
        /// </summary>
        public string readledger_Taxliability(int yr, string codeNo, string ledgerType)
        {
            string _val = "";
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.Formatting = Newtonsoft.Json.Formatting.Indented;
            jsonSettings.NullValueHandling = NullValueHandling.Ignore;

            LedgerJson_Taxliability.RootObject_liability root = Newtonsoft.Json.JsonConvert.DeserializeObject<LedgerJson_Taxliability.RootObject_liability>(Jsonstr, jsonSettings);

            string prd = "";
            string str = "";
            if (root != null)
            {
                str = root.tax_prd.ToString();
                if (str.Length >= 6)
                { prd = str.Substring(4, 2); }
                returnPeriod = str;
            }
            if (root == null)
            {
                return _val;
            }
           
            // The overdue amounts become a single QryTyp "8" row labelled "Closing Balance".
            // TaxPeriod and TaxPrdYear are not set in this method, so values left by an earlier
            // readledger_ITC call on this instance are sent.
            if (root.amt_overdue != null)
                {
                decimal.TryParse(root.amt_overdue.cgst.tx.ToString(), out CGST_tax);
                decimal.TryParse(root.amt_overdue.cgst.intr.ToString(), out CGST_intrest);
                decimal.TryParse(root.amt_overdue.cgst.pen.ToString(), out CGST_Panelty);
                decimal.TryParse(root.amt_overdue.cgst.fee.ToString(), out CGST_Fees);
                decimal.TryParse(root.amt_overdue.cgst.oth.ToString(), out CGST_Other);
                decimal.TryParse(root.amt_overdue.cgst.tot.ToString(), out CGST_Total);

                decimal.TryParse(root.amt_overdue.igst.tx.ToString(), out IGST_tax);
                decimal.TryParse(root.amt_overdue.igst.intr.ToString(), out IGST_intrest);
                decimal.TryParse(root.amt_overdue.igst.pen.ToString(), out IGST_Panelty);
                decimal.TryParse(root.amt_overdue.igst.fee.ToString(), out IGST_Fees);
                decimal.TryParse(root.amt_overdue.igst.oth.ToString(), out IGST_Other);
                decimal.TryParse(root.amt_overdue.igst.tot.ToString(), out IGST_Total);

                decimal.TryParse(root.amt_overdue.sgst.tx.ToString(), out SGST_tax);
                decimal.TryParse(root.amt_overdue.sgst.intr.ToString(), out SGST_intrest);
                decimal.TryParse(root.amt_overdue.sgst.pen.ToString(), out SGST_Panelty);
                decimal.TryParse(root.amt_overdue.sgst.fee.ToString(), out SGST_Fees);
                decimal.TryParse(root.amt_overdue.sgst.oth.ToString(), out SGST_Other);
                decimal.TryParse(root.amt_overdue.sgst.tot.ToString(), out SGST_Total);

                decimal.TryParse(root.amt_overdue.cess.tx.ToString(), out Cess_tax);
                decimal.TryParse(root.amt_overdue.cess.intr.ToString(), out Cess_intrest);
                decimal.TryParse(root.amt_overdue.cess.pen.ToString(), out Cess_Panelty);
                decimal.TryParse(root.amt_overdue.cess.fee.ToString(), out Cess_Fees);
                decimal.TryParse(root.amt_overdue.cess.oth.ToString(), out Cess_Other);
                decimal.TryParse(root.amt_overdue.cess.tot.ToString(), out Cess_Total);
                Description1 = "Closing Balance";
                _val = KeepFirstError(_val, saveDataintable(yr, codeNo, prd, ledgerType, "8"));

           }

            if (root.Tr != null)
            {
                for (int i = 0; i < root.Tr.Count; i++)
                {

                    // Each row converts refNo, dt, desc and tr_typ with ToString before saving. dt
                    // is later parsed day-first under en-GB, so a different format makes that
                    // row's save fail and return its message.
                    Refno = root.Tr[i].refNo.ToString();
                    CashDate = root.Tr[i].dt.ToString();
                    Description1 = root.Tr[i].desc.ToString();
                    trantype = root.Tr[i].tr_typ.ToString();

                    decimal.TryParse(root.Tr[i].cgst.tx.ToString(), out CGST_tax);
                    decimal.TryParse(root.Tr[i].cgst.intr.ToString(), out CGST_intrest);
                    decimal.TryParse(root.Tr[i].cgst.pen.ToString(), out CGST_Panelty);
                    decimal.TryParse(root.Tr[i].cgst.fee.ToString(), out CGST_Fees);
                    decimal.TryParse(root.Tr[i].cgst.oth.ToString(), out CGST_Other);
                    decimal.TryParse(root.Tr[i].cgst.tot.ToString(), out CGST_Total);

                    decimal.TryParse(root.Tr[i].igst.tx.ToString(), out IGST_tax);
                    decimal.TryParse(root.Tr[i].igst.intr.ToString(), out IGST_intrest);
                    decimal.TryParse(root.Tr[i].igst.pen.ToString(), out IGST_Panelty);
                    decimal.TryParse(root.Tr[i].igst.fee.ToString(), out IGST_Fees);
                    decimal.TryParse(root.Tr[i].igst.oth.ToString(), out IGST_Other);
                    decimal.TryParse(root.Tr[i].igst.tot.ToString(), out IGST_Total);

                    decimal.TryParse(root.Tr[i].sgst.tx.ToString(), out SGST_tax);
                    decimal.TryParse(root.Tr[i].sgst.intr.ToString(), out SGST_intrest);
                    decimal.TryParse(root.Tr[i].sgst.pen.ToString(), out SGST_Panelty);
                    decimal.TryParse(root.Tr[i].sgst.fee.ToString(), out SGST_Fees);
                    decimal.TryParse(root.Tr[i].sgst.oth.ToString(), out SGST_Other);
                    decimal.TryParse(root.Tr[i].sgst.tot.ToString(), out SGST_Total);

                    decimal.TryParse(root.Tr[i].cess.tx.ToString(), out Cess_tax);
                    decimal.TryParse(root.Tr[i].cess.intr.ToString(), out Cess_intrest);
                    decimal.TryParse(root.Tr[i].cess.pen.ToString(), out Cess_Panelty);
                    decimal.TryParse(root.Tr[i].cess.fee.ToString(), out Cess_Fees);
                    decimal.TryParse(root.Tr[i].cess.oth.ToString(), out Cess_Other);
                    decimal.TryParse(root.Tr[i].cess.tot.ToString(), out Cess_Total);

                    _val = KeepFirstError(_val, saveDataintable(yr, codeNo, prd, ledgerType, "9"));

                }
            }


            return _val;
        }

        /// <summary>
        /// Builds five parameters, QryTyp, codeNo, period, ledgerType and the stored Gstr3B, and
        /// runs usp_gst_CashLedger through dataConnSQL. Any exception, including one from opening
        /// the connection, is returned as its message; an empty string means success.
        /// </summary>
        private string DeleteDataintable(int yr, string codeNo, string prd, string ledgerType, string QryTyp)
        {
            string _msg = "";
            string connString = new Function().GetDatabaseString(sSoftwares.SOFT_GST, yr);
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The SqlConnection is opened and disposed by the using block; the procedure
                    // itself runs through dataConnSQL, not through conn.
                    conn.Open();
                    string procName = "usp_gst_CashLedger";
                    dicParam = new Dictionary<string, string>();
                    dicParam.Add("@QryTyp", QryTyp.ToString());
                    dicParam.Add("@codeNo", codeNo.ToString());
                    dicParam.Add("@period", prd.ToString());
                    dicParam.Add("@ledgerType", ledgerType.ToString());
                    dicParam.Add("@Gstr3B", _Gstr3B.ToString());

                    strParm = "";
                    string[] paramValues = new string[dicParam.Count];
                    lpi = 0;
                    foreach (KeyValuePair<string, string> kv in dicParam)
                    {
                        strParm = strParm == "" ? kv.Key.ToString() : strParm + "~" + kv.Key.ToString();
                        paramValues[lpi] = kv.Value;
                        lpi++;
                    }

                    dcngst = new dataConnSQL(DBID, yr);
                    dcngst.ExecNonQry(procName, strParm, paramValues);
                }
            }
            catch (Exception ex)
            {
                _msg = ex.Message;
            }
            return _msg;
        }

        /// <summary>
        /// Returns prev unless it is empty, so the earliest failure wins: ("", "x") gives "x",
        /// ("x", "y") gives "x", ("x", "") gives "x".
        /// </summary>
        private static string KeepFirstError(string prev, string next)
        {
            return prev != "" ? prev : next;
        }

        /// <summary>
        /// Copies the current instance fields into a parameter dictionary and runs
        /// usp_gst_CashLedger. It returns an empty string on success or the exception message on
        /// failure, and nothing is retried.
        /// </summary>
        private string saveDataintable(int yr, string codeNo, string prd, string ledgerType, string QryTyp)
        {
            string _msg = "";
            new Function().GetDatabaseString(sSoftwares.SOFT_GST, yr);
            try
            {
                dicParam = new Dictionary<string, string>();
                string procName = "usp_gst_CashLedger";
                dicParam.Add("@QryTyp", QryTyp.ToString());
                // Row-level parameters go only with QryTyp "9"; a QryTyp "8" balance save omits
                // Refno, CashDate and trantype entirely.
                if (QryTyp == "9")
                {
                    dicParam.Add("@Refno", Refno.ToString());
                    // An empty CashDate omits @CashDate. Otherwise it is read day-first under
                    // en-GB and rewritten as a two-digit day, a month name abbreviated in the
                    // current culture and a four-digit year. A string that does not parse throws,
                    // and the catch returns that as this row's message.
                    if (CashDate != "")
                    {
                        dicParam.Add("@CashDate", Convert.ToDateTime(CashDate, CultureInfo.GetCultureInfo("en-GB")).ToString("dd-MMM-yyyy"));
                    }
                    dicParam.Add("@trantype", trantype.ToString());
                }
                dicParam.Add("@codeNo", codeNo.ToString());
                dicParam.Add("@period", prd.ToString());
                dicParam.Add("@Description1", Description1.ToString());

                // Amounts are sent via decimal.ToString() under the current culture, so the
                // decimal separator follows the thread's culture, e.g. 1234.5 becomes "1234.5"
                // under en-US.
                dicParam.Add("@IGST_tax", IGST_tax.ToString());
                dicParam.Add("@IGST_intrest", IGST_intrest.ToString());
                dicParam.Add("@IGST_Panelty", IGST_Panelty.ToString());
                dicParam.Add("@IGST_Fees", IGST_Fees.ToString());
                dicParam.Add("@IGST_Other", IGST_Other.ToString());
                dicParam.Add("@IGST_Total", IGST_Total.ToString());

                dicParam.Add("@CGST_tax", CGST_tax.ToString());
                dicParam.Add("@CGST_intrest", CGST_intrest.ToString());
                dicParam.Add("@CGST_Panelty", CGST_Panelty.ToString());
                dicParam.Add("@CGST_Fees", CGST_Fees.ToString());
                dicParam.Add("@CGST_Other", CGST_Other.ToString());
                dicParam.Add("@CGST_Total", CGST_Total.ToString());

                dicParam.Add("@SGST_tax", SGST_tax.ToString());
                dicParam.Add("@SGST_intrest", SGST_intrest.ToString());
                dicParam.Add("@SGST_Panelty", SGST_Panelty.ToString());
                dicParam.Add("@SGST_Fees", SGST_Fees.ToString());
                dicParam.Add("@SGST_Other", SGST_Other.ToString());
                dicParam.Add("@SGST_Total", SGST_Total.ToString());

                dicParam.Add("@Cess_tax", Cess_tax.ToString());
                dicParam.Add("@Cess_intrest", Cess_intrest.ToString());
                dicParam.Add("@Cess_Panelty", Cess_Panelty.ToString());
                dicParam.Add("@Cess_Fees", Cess_Fees.ToString());
                dicParam.Add("@Cess_Other", Cess_Other.ToString());
                dicParam.Add("@Cess_Total", Cess_Total.ToString());

                dicParam.Add("@ledgerType", ledgerType.ToString());
                dicParam.Add("@TaxPeriod", TaxPeriod.ToString());
                dicParam.Add("@TaxPrdYear", TaxPrdYear.ToString());
                dicParam.Add("@Gstr3B", _Gstr3B.ToString());

                // Names and values come from one enumeration of the same dictionary, so
                // paramValues[k] always matches the k-th "~"-separated name.
                strParm = "";
                string[] paramValues = new string[dicParam.Count];
                lpi = 0;
                foreach (KeyValuePair<string, string> kv in dicParam)
                {
                    strParm = strParm == "" ? kv.Key.ToString() : strParm + "~" + kv.Key.ToString();
                    paramValues[lpi] = kv.Value;
                    lpi++;
                }

                // Each save gets a fresh dataConnSQL. Any exception from it is caught below and
                // becomes the returned message, so the caller's loop continues.
                dcngst = new dataConnSQL(DBID, yr);
                dcngst.ExecNonQry(procName, strParm, paramValues);
            }
            catch (Exception ex)
            {
                _msg = ex.Message;
            }
            return _msg;
        }
          
    }
}
