/*
 * Plain data classes rooted at RootObject, which holds a status string and one Data object; Data
 * holds identifying strings and a list of Tr entries. Each property wraps a private backing field
 * with no checks, so it behaves like an auto-property. No reference field or list is initialized,
 * so a new RootObject has null data and a new Data has null tr.
 */
using System.Collections.Generic;
using System.Web;

namespace GSTRJson.ledgerTaxliability_wotp
{
    public class Tr
    {
        /// <summary>
        /// These eight references all start as null; the class never creates them.
        /// </summary>
        public Igstbal igstbal;
        public Cgstbal cgstbal;
        public Sgstbal sgstbal;
        public Cessbal cessbal;
        public Igst igst;
        public Cgst cgst;
        public Sgst sgst;
        public Cess cess;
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
        private string _dschrg_typ;
        public string dschrg_typ
        {
            get { return _dschrg_typ; }
            set { _dschrg_typ = value; }
        }
        private string _ref_no;
        public string ref_no
        {
            get { return _ref_no; }
            set { _ref_no = value; }
        }
        /// <summary>
        /// Both amounts are decimal, and the setters store whatever value they receive.
        /// </summary>
        private decimal _tot_tr_amt;
        public decimal tot_tr_amt
        {
            get { return _tot_tr_amt; }
            set { _tot_tr_amt = value; }
        }
        private decimal _tot_rng_bal;
        public decimal tot_rng_bal
        {
            get { return _tot_rng_bal; }
            set { _tot_rng_bal = value; }
        }
    }

    /// <summary>
    /// Shares the name Data with the class in GSTRJson.GSTR2B, so code that imports both namespaces
    /// must qualify it.
    /// </summary>
    public class Data
    {
        private string _gstin;
        public string gstin
        {
            get { return _gstin; }
            set { _gstin = value; }
        }
        private string _ret_period;
        public string ret_period
        {
            get { return _ret_period; }
            set { _ret_period = value; }
        }
        private string _fr_dt;
        public string fr_dt
        {
            get { return _fr_dt; }
            set { _fr_dt = value; }
        }
        public List<Tr> tr;
    }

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
