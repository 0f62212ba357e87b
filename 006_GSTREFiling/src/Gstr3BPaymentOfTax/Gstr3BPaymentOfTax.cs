/*
 * Object model that G3BComman.Process3BPaymentOfTax fills from payment-of-tax JSON with
 * Newtonsoft.Json: PaymentOfTax wraps Data, whose returnsDbCdredList carries a tax_pay list and a
 * tax_paid object holding pd_by_cash and pd_by_itc lists. The four head classes Igst, Cgst, Sgst
 * and Cess share one layout of tx, intr and fee, and TaxPay and PdByCash each hold one of every
 * head plus liab_id and trancd. PdByItc instead flattens its amounts into sixteen properties, each
 * named by two heads. Missing JSON keys leave numbers at 0 and objects and lists null, which is
 * why G3BComman tests each head for null before reading it.
 */
using System.Collections.Generic;

namespace Gstr3BPaymentOfTax
{
    #region Root Objects

    /// <summary>
    /// G3BComman reads this into igst_tx, igst_intr and igst_fee for tax_pay rows and into ipd,
    /// i_intrpd and i_lfeepd for cash rows; Cgst, Sgst and Cess map the same way with prefixes c, s
    /// and cs.
    /// </summary>
    public class Igst
    {

        private double _tx;

        public double tx
        {
            get { return _tx; }
            set { _tx = value; }
        }

        private double _intr;

        public double intr
        {
            get { return _intr; }
            set { _intr = value; }
        }

        private double _fee;

        public double fee
        {
            get { return _fee; }
            set { _fee = value; }
        }

    }

    public class Cgst
    {

        private double _tx;

        public double tx
        {
            get { return _tx; }
            set { _tx = value; }
        }

        private double _intr;

        public double intr
        {
            get { return _intr; }
            set { _intr = value; }
        }

        private double _fee;

        public double fee
        {
            get { return _fee; }
            set { _fee = value; }
        }

    }

    public class Sgst
    {

        private double _tx;

        public double tx
        {
            get { return _tx; }
            set { _tx = value; }
        }

        private double _intr;

        public double intr
        {
            get { return _intr; }
            set { _intr = value; }
        }

        private double _fee;

        public double fee
        {
            get { return _fee; }
            set { _fee = value; }
        }

    }

    public class Cess
    {

        private double _tx;

        public double tx
        {
            get { return _tx; }
            set { _tx = value; }
        }

        private double _intr;

        public double intr
        {
            get { return _intr; }
            set { _intr = value; }
        }

        private double _fee;

        public double fee
        {
            get { return _fee; }
            set { _fee = value; }
        }

    }

    /// <summary>
    /// Each entry becomes one tx_py row; a null head writes zeros to its three columns.
    /// </summary>
    public class TaxPay
    {

        private Igst _igst;

        public Igst igst
        {
            get { return _igst; }
            set { _igst = value; }
        }

        private Sgst _sgst;

        public Sgst sgst
        {
            get { return _sgst; }
            set { _sgst = value; }
        }

        private Cgst _cgst;

        public Cgst cgst
        {
            get { return _cgst; }
            set { _cgst = value; }
        }

        private Cess _cess;

        public Cess cess
        {
            get { return _cess; }
            set { _cess = value; }
        }

        /// <summary>
        /// Parsed as a double and written unchanged to liab_ldg_id.
        /// </summary>
        private double _liab_id;

        public double liab_id
        {
            get { return _liab_id; }
            set { _liab_id = value; }
        }

        /// <summary>
        /// Compared with 30002 in G3BComman to choose the tran_desc text; a missing key gives 0 and
        /// falls to the Reverse charge label.
        /// </summary>
        private int _trancd;

        public int trancd
        {
            get { return _trancd; }
            set { _trancd = value; }
        }


    }

    /// <summary>
    /// Same members as TaxPay, but its amounts fill the ipd/cpd/spd/cspd, *_intrpd and *_lfeepd
    /// columns of a pd_cash row, and no tran_desc is written.
    /// </summary>
    public class PdByCash
    {

        private Igst _igst;

        public Igst igst
        {
            get { return _igst; }
            set { _igst = value; }
        }

        private Sgst _sgst;

        public Sgst sgst
        {
            get { return _sgst; }
            set { _sgst = value; }
        }

        private Cgst _cgst;

        public Cgst cgst
        {
            get { return _cgst; }
            set { _cgst = value; }
        }

        private Cess _cess;

        public Cess cess
        {
            get { return _cess; }
            set { _cess = value; }
        }

        private double _liab_id;

        public double liab_id
        {
            get { return _liab_id; }
            set { _liab_id = value; }
        }

        private int _trancd;

        public int trancd
        {
            get { return _trancd; }
            set { _trancd = value; }
        }

    }

    /// <summary>
    /// Each amount name joins two heads; G3BComman maps the first to the column prefix (i, c, s,
    /// cs) and the second to the suffix (pdi, pdc, pds, pdcs), so sgst_cess_amt lands in s_pdcs.
    /// Absent keys read as 0.
    /// </summary>
    public class PdByItc
    {

        private double _liab_id;

        public double liab_id
        {
            get { return _liab_id; }
            set { _liab_id = value; }
        }

        private double _igst_igst_amt;

        public double igst_igst_amt
        {
            get { return _igst_igst_amt; }
            set { _igst_igst_amt = value; }
        }

        private double _igst_cgst_amt;

        public double igst_cgst_amt
        {
            get { return _igst_cgst_amt; }
            set { _igst_cgst_amt = value; }
        }

        private double _igst_sgst_amt;

        public double igst_sgst_amt
        {
            get { return _igst_sgst_amt; }
            set { _igst_sgst_amt = value; }
        }

        private double _igst_cess_amt;

        public double igst_cess_amt
        {
            get { return _igst_cess_amt; }
            set { _igst_cess_amt = value; }
        }

        private double _sgst_igst_amt;

        public double sgst_igst_amt
        {
            get { return _sgst_igst_amt; }
            set { _sgst_igst_amt = value; }
        }

        private double _sgst_cgst_amt;

        public double sgst_cgst_amt
        {
            get { return _sgst_cgst_amt; }
            set { _sgst_cgst_amt = value; }
        }

        private double _sgst_sgst_amt;

        public double sgst_sgst_amt
        {
            get { return _sgst_sgst_amt; }
            set { _sgst_sgst_amt = value; }
        }

        private double _sgst_cess_amt;

        public double sgst_cess_amt
        {
            get { return _sgst_cess_amt; }
            set { _sgst_cess_amt = value; }
        }

        private double _cgst_igst_amt;

        public double cgst_igst_amt
        {
            get { return _cgst_igst_amt; }
            set { _cgst_igst_amt = value; }
        }

        private double _cgst_cgst_amt;

        public double cgst_cgst_amt
        {
            get { return _cgst_cgst_amt; }
            set { _cgst_cgst_amt = value; }
        }

        private double _cgst_sgst_amt;

        public double cgst_sgst_amt
        {
            get { return _cgst_sgst_amt; }
            set { _cgst_sgst_amt = value; }
        }

        private double _cgst_cess_amt;

        public double cgst_cess_amt
        {
            get { return _cgst_cess_amt; }
            set { _cgst_cess_amt = value; }
        }

        private double _cess_igst_amt;

        public double cess_igst_amt
        {
            get { return _cess_igst_amt; }
            set { _cess_igst_amt = value; }
        }

        private double _cess_cgst_amt;

        public double cess_cgst_amt
        {
            get { return _cess_cgst_amt; }
            set { _cess_cgst_amt = value; }
        }

        private double _cess_sgst_amt;

        public double cess_sgst_amt
        {
            get { return _cess_sgst_amt; }
            set { _cess_sgst_amt = value; }
        }

        private double _cess_cess_amt;

        public double cess_cess_amt
        {
            get { return _cess_cess_amt; }
            set { _cess_cess_amt = value; }
        }

        /// <summary>
        /// Declared double here while TaxPay and PdByCash use int; all three are written to the
        /// same trans_typ column.
        /// </summary>
        private double _trancd;

        public double trancd
        {
            get { return _trancd; }
            set { _trancd = value; }
        }

    }

    /// <summary>
    /// Either list is null when its key is absent from the JSON.
    /// </summary>
    public class TaxPaid
    {

        private List<PdByCash> _pd_by_cash;

        public List<PdByCash> pd_by_cash
        {
            get { return _pd_by_cash; }
            set { _pd_by_cash = value; }
        }

        private List<PdByItc> _pd_by_itc;

        public List<PdByItc> pd_by_itc
        {
            get { return _pd_by_itc; }
            set { _pd_by_itc = value; }
        }



    }

    /// <summary>
    /// When this object is null after parsing, G3BComman reads the same text again as
    /// Gstr3BPaymentOfTax2.PaymentOfTax2.
    /// </summary>
    public class ReturnsDbCdredList
    {

        private List<TaxPay> _tax_pay;

        public List<TaxPay> tax_pay
        {
            get { return _tax_pay; }
            set { _tax_pay = value; }
        }

        private TaxPaid _tax_paid;

        public TaxPaid tax_paid
        {
            get { return _tax_paid; }
            set { _tax_paid = value; }
        }
    }

    /// <summary>
    /// status is filled by the parse, but G3BComman reads only returnsDbCdredList from this object.
    /// </summary>
    public class Data
    {

        private int _status;

        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        private ReturnsDbCdredList _returnsDbCdredList;

        public ReturnsDbCdredList returnsDbCdredList
        {
            get { return _returnsDbCdredList; }
            set { _returnsDbCdredList = value; }
        }


    }

    /// <summary>
    /// Root of the parse; G3BComman reads only data from it, since status was already checked on
    /// the raw text.
    /// </summary>
    public class PaymentOfTax
    {

        private int _status;

        public int status
        {
            get { return _status; }
            set { _status = value; }
        }

        private Data _data;

        public Data data
        {
            get { return _data; }
            set { _data = value; }
        }


    }

    #endregion
}
