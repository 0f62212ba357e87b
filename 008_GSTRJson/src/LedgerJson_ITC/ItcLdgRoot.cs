/*
 * Holds an input-tax-credit ledger as plain data. A RootObject carries one ItcLdgDtls and one
 * ProvCrdBalList. ItcLdgDtls in turn carries an opening balance, a list of Tr entries and a
 * closing balance for a gstin between fr_dt and to_dt. Every type is only get/set properties over
 * private fields, or public fields, with no constructors and no logic, so nothing checks that
 * amounts add up or that the closing balance follows from the opening balance and the entries.
 * Reference members start as null and decimals as zero until something assigns them.
 */
using System.Collections.Generic;

namespace LedgerJson_ITC
    {
    /// <summary>
    /// Per-head opening balances. tot_rng_bal is stored as given and is not summed from the four
    /// head balances, so a caller who wants them to agree must set it, e.g. 10 + 20 + 20 + 0 means
    /// assigning 50 explicitly.
    /// </summary>
    public class OpBal
        {
        private string _desc;
        private decimal _igstTaxBal;
        private decimal _cgstTaxBal;
        private decimal _sgstTaxBal;
        private decimal _cessTaxBal;
        private decimal _tot_rng_bal;

        public string desc { get { return _desc; } set { _desc = value; } }
        public decimal igstTaxBal { get { return _igstTaxBal; } set { _igstTaxBal = value; } }
        public decimal cgstTaxBal { get { return _cgstTaxBal; } set { _cgstTaxBal = value; } }
        public decimal sgstTaxBal { get { return _sgstTaxBal; } set { _sgstTaxBal = value; } }
        public decimal cessTaxBal { get { return _cessTaxBal; } set { _cessTaxBal = value; } }
        public decimal tot_rng_bal { get { return _tot_rng_bal; } set { _tot_rng_bal = value; } }
        }

    /// <summary>
    /// One ledger entry. The four *TaxAmt values, the four *TaxBal values, tot_rng_bal and
    /// tot_tr_amt are all independent stored values; nothing here derives a balance from an amount,
    /// or tot_tr_amt from the four amounts.
    /// </summary>
    public class Tr
        {
        /// <summary>
        /// The date and period are kept as strings, so no format is parsed or checked by this type.
        /// </summary>
        private string _dt;
        private string _desc;
        private string _ref_no;
        private string _ret_period;
        private decimal _sgstTaxAmt;
        private decimal _cgstTaxAmt;
        private decimal _igstTaxAmt;
        private decimal _cessTaxAmt;
        private decimal _sgstTaxBal;
        private decimal _cgstTaxBal;
        private decimal _igstTaxBal;
        private decimal _cessTaxBal;
        private decimal _tot_rng_bal;
        private decimal _tot_tr_amt;
        private string _tr_typ;

        public string dt { get { return _dt; } set { _dt = value; } }
        public string desc { get { return _desc; } set { _desc = value; } }
        public string ref_no { get { return _ref_no; } set { _ref_no = value; } }
        public string ret_period { get { return _ret_period; } set { _ret_period = value; } }
        public decimal sgstTaxAmt { get { return _sgstTaxAmt; } set { _sgstTaxAmt = value; } }
        public decimal cgstTaxAmt { get { return _cgstTaxAmt; } set { _cgstTaxAmt = value; } }
        public decimal igstTaxAmt { get { return _igstTaxAmt; } set { _igstTaxAmt = value; } }
        public decimal cessTaxAmt { get { return _cessTaxAmt; } set { _cessTaxAmt = value; } }
        public decimal igstTaxBal { get { return _igstTaxBal; } set { _igstTaxBal = value; } }
        public decimal cgstTaxBal { get { return _cgstTaxBal; } set { _cgstTaxBal = value; } }
        public decimal sgstTaxBal { get { return _sgstTaxBal; } set { _sgstTaxBal = value; } }
        public decimal cessTaxBal { get { return _cessTaxBal; } set { _cessTaxBal = value; } }
        public decimal tot_rng_bal { get { return _tot_rng_bal; } set { _tot_rng_bal = value; } }
        public decimal tot_tr_amt { get { return _tot_tr_amt; } set { _tot_tr_amt = value; } }
        public string tr_typ { get { return _tr_typ; } set { _tr_typ = value; } }
        }

    /// <summary>
    /// Has the same members as OpBal but is a separate type, so an OpBal instance cannot be
    /// assigned where a ClBal is expected; copying between them means setting each property.
    /// </summary>
    public class ClBal
        {
        private string _desc;
        private decimal _sgstTaxBal;
        private decimal _cgstTaxBal;
        private decimal _igstTaxBal;
        private decimal _cessTaxBal;
        private decimal _tot_rng_bal;

        public string desc { get { return _desc; } set { _desc = value; } }
        public decimal igstTaxBal { get { return _igstTaxBal; } set { _igstTaxBal = value; } }
        public decimal cgstTaxBal { get { return _cgstTaxBal; } set { _cgstTaxBal = value; } }
        public decimal sgstTaxBal { get { return _sgstTaxBal; } set { _sgstTaxBal = value; } }
        public decimal cessTaxBal { get { return _cessTaxBal; } set { _cessTaxBal = value; } }
        public decimal tot_rng_bal { get { return _tot_rng_bal; } set { _tot_rng_bal = value; } }
        }

    public class ItcLdgDtls
        {
        private string _gstin;
        private string _fr_dt;
        private string _to_dt;
        private string _status;

        /// <summary>
        /// These are public fields rather than properties, and op_bal, tr and cl_bal stay null
        /// until assigned, so code walking the ledger must check each one and treat a null tr
        /// differently from an empty list.
        /// </summary>
        public OpBal op_bal;
        public List<Tr> tr;
        public ClBal cl_bal;
        public string gstin { get { return _gstin; } set { _gstin = value; } }
        public string fr_dt { get { return _fr_dt; } set { _fr_dt = value; } }
        public string to_dt { get { return _to_dt; } set { _to_dt = value; } }
        public string status { get { return _status; } set { _status = value; } }
        }

    /// <summary>
    /// Provisional credit for one ret_period; totProCrBal is stored as set, not computed from the
    /// four head values.
    /// </summary>
    public class ProvCrdBal
        {
        private string _ret_period;
        private decimal _cgstProCrBal;
        private decimal _igstProCrBal;
        private decimal _sgstProCrBal;
        private decimal _cessProCrBal;
        private decimal _totProCrBal;
        public string ret_period { get { return _ret_period; } set { _ret_period = value; } }
        public decimal cgstProCrBal { get { return _cgstProCrBal; } set { _cgstProCrBal = value; } }
        public decimal igstProCrBal { get { return _igstProCrBal; } set { _igstProCrBal = value; } }
        public decimal sgstProCrBal { get { return _sgstProCrBal; } set { _sgstProCrBal = value; } }
        public decimal cessProCrBal { get { return _cessProCrBal; } set { _cessProCrBal = value; } }
        public decimal totProCrBal { get { return _totProCrBal; } set { _totProCrBal = value; } }
        }

    /// <summary>
    /// Wraps the list in its own object, so the root reaches entries through
    /// provCrdBalList.provCrdBal, and either level may be null.
    /// </summary>
    public class ProvCrdBalList
        {
        public List<ProvCrdBal> provCrdBal;
        }

    /// <summary>
    /// Two public fields with no initialisation; a freshly constructed root has both set to null.
    /// </summary>
    public class RootObject
        {
        public ItcLdgDtls itcLdgDtls;
        public ProvCrdBalList provCrdBalList;
        }
    }
