/*
 * Defines property-bag classes for a second ledger tree with the same outer layout as the cash
 * one: RootObject holds Data, which holds a list of Tr. Here Tr is flatter, keeping each head's
 * amount and balance as separate decimal properties instead of nested objects. Properties only
 * store and return values; nothing validates or computes them.
 */
using System;
using System.Collections.Generic;
using System.Web;


namespace GSTRJson.ledgerCredit_wotp
{
    /// <summary>
    /// dt, desc, tr_typ, ret_period and ref_no are plain strings. The eight per-head decimals start
    /// at 0 and, like tot_tr_amt and tot_rng_bal, are not derived from one another.
    /// </summary>
    public class Tr
    {
        private string _dt;
        public string dt
        {
            get { return _dt; }
            set { _dt = value; }
        }
        private string _desc;
        public string desc
        {
            get { return _desc; }
            set { _desc = value; }
        }
        private string _tr_typ;
        public string tr_typ
        {
            get { return _tr_typ; }
            set { _tr_typ = value; }
        }
        private string _ret_period;
        public string ret_period
        {
            get { return _ret_period; }
            set { _ret_period = value; }
        }
        private string _ref_no ;
        public string ref_no 
        {
            get { return _ref_no ; }
            set { _ref_no = value; }
        }
        private Decimal _tot_tr_amt;
        public Decimal tot_tr_amt
        {
            get { return _tot_tr_amt; }
            set { _tot_tr_amt = value; }
        }
        private Decimal _tot_rng_bal;
        public Decimal tot_rng_bal
        {
            get { return _tot_rng_bal; }
            set { _tot_rng_bal = value; }
        }
        private Decimal _cessTaxAmt;
        public Decimal cessTaxAmt
        {
            get { return _cessTaxAmt; }
            set { _cessTaxAmt = value; }
        }
        private Decimal _igstTaxBal;
        public Decimal igstTaxBal
        {
            get { return _igstTaxBal; }
            set { _igstTaxBal = value; }
        }
        private Decimal _cgstTaxBal;
        public Decimal cgstTaxBal
        {
            get { return _cgstTaxBal; }
            set { _cgstTaxBal = value; }
        }
        private Decimal _cgstTaxAmt;
        public Decimal cgstTaxAmt
        {
            get { return _cgstTaxAmt; }
            set { _cgstTaxAmt = value; }
        }
        private Decimal _sgstTaxBal;
        public Decimal sgstTaxBal
        {
            get { return _sgstTaxBal; }
            set { _sgstTaxBal = value; }
        }
        private Decimal _sgstTaxAmt;
        public Decimal sgstTaxAmt
        {
            get { return _sgstTaxAmt; }
            set { _sgstTaxAmt = value; }
        }
        private Decimal _igstTaxAmt;
        public Decimal igstTaxAmt
        {
            get { return _igstTaxAmt; }
            set { _igstTaxAmt = value; }
        }
        private Decimal _cessTaxBal;
        public Decimal cessTaxBal
        {
            get { return _cessTaxBal; }
            set { _cessTaxBal = value; }
        }
    }

    /// <summary>
    /// Same shape as ledgerCash_wotp.Data. tr has no initializer and is null until assigned.
    /// </summary>
    public class Data
    {
        
        private string _gstin;
        public string gstin
        {
            get { return _gstin; }
            set { _gstin = value; }
        }
        private string _fr_dt;
        public string fr_dt
        {
            get { return _fr_dt; }
            set { _fr_dt = value; }
        }
        private string _to_dt;
        public string to_dt
        {
            get { return _to_dt; }
            set { _to_dt = value; }
        }
        public List<Tr> tr ;
    }

    /// <summary>
    /// status is a free string and data is a public field that may be null.
    /// </summary>
    public class RootObject
    {
        private string _status;
        public string status
        {
            get { return _status; }
            set { _status = value; }
        }
        public Data data;

    }
}
