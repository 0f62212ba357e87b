/*
 * Defines property-bag classes arranged as a tree. RootObject holds a status string and a Data;
 * Data holds gstin, fr_dt, to_dt and a list of Tr entries; each Tr carries string details, two
 * decimal totals and eight per-head amount objects. Every property is a get/set pair over a
 * private backing field, with no validation, conversion or computation, so values come out exactly
 * as they were put in. No member has an initializer: strings and object references start null and
 * decimals start at 0, so code reading the tree must check data, tr and each head object before
 * use.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace GSTRJson.ledgerCash_wotp
{
    /// <summary>
    /// Holds six decimal amounts for one head: tx, intr, pen, oth, fee and tot. tot is stored like
    /// the others and is not computed from them, so nothing here keeps it equal to their sum.
    /// </summary>
    public class Sgst
    {
        private Decimal _tx;
        public Decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        private Decimal _intr;
        public Decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        private Decimal _pen;
        public Decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        private Decimal _oth;
        public Decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        private Decimal _fee;
        public Decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        private Decimal _tot;
        public Decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Has the same six properties as Sgst. These classes share no base type or interface, so code
    /// handling several heads must deal with each type on its own or copy between them.
    /// </summary>
    public class Igstbal
    {
        private Decimal _tx;
        public Decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        private Decimal _intr;
        public Decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        private Decimal _pen;
        public Decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        private Decimal _oth;
        public Decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        private Decimal _fee;
        public Decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        private Decimal _tot;
        public Decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Has the same six-amount layout as Sgst; tot is again a stored value, not a sum.
    /// </summary>
    public class Sgstbal
    {
        private Decimal _tx;
        public Decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        private Decimal _intr;
        public Decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        private Decimal _pen;
        public Decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        private Decimal _oth;
        public Decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        private Decimal _fee;
        public Decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        private Decimal _tot;
        public Decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Has the same six-amount layout as Sgst. Values set here are not checked against the Cess
    /// object on the same Tr.
    /// </summary>
    public class Cessbal
    {
        private Decimal _tx;
        public Decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        private Decimal _intr;
        public Decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        private Decimal _pen;
        public Decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        private Decimal _oth;
        public Decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        private Decimal _fee;
        public Decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        private Decimal _tot;
        public Decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Has the same six-amount layout as Sgst. Nothing links it to Cgstbal on the same Tr.
    /// </summary>
    public class Cgst
    {
        private Decimal _tx;
        public Decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        private Decimal _intr;
        public Decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        private Decimal _pen;
        public Decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        private Decimal _oth;
        public Decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        private Decimal _fee;
        public Decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        private Decimal _tot;
        public Decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Has the same six-amount layout as Sgst.
    /// </summary>
    public class Cess
    {
        private Decimal _tx;
        public Decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        private Decimal _intr;
        public Decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        private Decimal _pen;
        public Decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        private Decimal _oth;
        public Decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        private Decimal _fee;
        public Decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        private Decimal _tot;
        public Decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Has the same six-amount layout as Sgst. Nothing links it to Igstbal on the same Tr.
    /// </summary>
    public class Igst
    {
        private Decimal _tx;
        public Decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        private Decimal _intr;
        public Decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        private Decimal _pen;
        public Decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        private Decimal _oth;
        public Decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        private Decimal _fee;
        public Decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        private Decimal _tot;
        public Decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Has the same six-amount layout as Sgst. It is the last of the eight head classes that Tr
    /// references.
    /// </summary>
    public class Cgstbal
    {
        private Decimal _tx;
        public Decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        private Decimal _intr;
        public Decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        private Decimal _pen;
        public Decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        private Decimal _oth;
        public Decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        private Decimal _fee;
        public Decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        private Decimal _tot;
        public Decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Represents one entry of Data.tr. The eight head references are public fields rather than
    /// properties and start null. rpt_dt, dpt_dt and dpt_time are plain strings, so no date or time
    /// format is enforced here.
    /// </summary>
    public class Tr
    {

        public Sgst sgst;
        public Igstbal igstbal;
        public Sgstbal sgstbal;
        public Cessbal cessbal;
        public Cgst cgst;
        public Cess cess;
        public Igst igst;
        public Cgstbal cgstbal;

        private string _rpt_dt;
        public string rpt_dt
        {
            get { return _rpt_dt; }
            set { _rpt_dt = value; }
        }
        private string _dpt_dt;
        public string dpt_dt
        {
            get { return _dpt_dt; }
            set { _dpt_dt = value; }
        }
        private string _dpt_time;
        public string dpt_time
        {
            get { return _dpt_time; }
            set { _dpt_time = value; }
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

        private string _refNo;
        public string refNo
        {
            get { return _refNo; }
            set { _refNo = value; }
        }
        /// <summary>
        /// tot_tr_amt and tot_rng_bal are stored values and are not derived from the head objects.
        /// </summary>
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
    }

    /// <summary>
    /// Groups gstin and the fr_dt and to_dt strings with the Tr list. tr is a public field with no
    /// initializer, so it is null until assigned, not an empty list.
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
        public List<Tr> tr;
    }

    /// <summary>
    /// Top of the tree: status is a free string and data may be null. Tr, Data and RootObject also
    /// exist in the ledgerCredit_wotp namespace, so code using both sets must qualify the names.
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
