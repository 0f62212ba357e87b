/*
 * Second object model for the same payment-of-tax response, used by G3BComman when the first model
 * finds no returnsDbCdredList. Here Data holds two single objects, rev and non_rev, instead of
 * lists, and each carries the four heads with tx, intr and fee plus liab_id and tran_cd. The head
 * classes repeat those of Gstr3BPaymentOfTax in a separate namespace, so both models can be used
 * in one file without type-name clashes.
 */
namespace Gstr3BPaymentOfTax2
{
    #region Root Objects

    /// <summary>
    /// Read into igst_tx, igst_intr and igst_fee; a null head writes 0 to all three, and Cgst, Sgst
    /// and Cess follow the same rule with their own columns.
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
    /// Becomes one tx_py row labelled Reverse charge, whatever its tran_cd holds.
    /// </summary>
    public class Rev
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

        /// <summary>
        /// Spelled tran_cd here, not trancd as in the first model, so each model matches only its
        /// own key; a missing key leaves 0 in trans_typ.
        /// </summary>
        private int _tran_cd;

        public int tran_cd
        {
            get { return _tran_cd; }
            set { _tran_cd = value; }
        }
    }

    /// <summary>
    /// Same layout as Rev; its row is labelled Other than reverse charge and is added before the
    /// Rev row.
    /// </summary>
    public class NonRev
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

        private int _tran_cd;

        public int tran_cd
        {
            get { return _tran_cd; }
            set { _tran_cd = value; }
        }
    }

    /// <summary>
    /// Either object may be null; a response with neither adds no rows. Unlike the first model's
    /// Data, this one has no status member.
    /// </summary>
    public class Data
    {

        private Rev _rev;

        public Rev rev
        {
            get { return _rev; }
            set { _rev = value; }
        }

        private NonRev _non_rev;

        public NonRev non_rev
        {
            get { return _non_rev; }
            set { _non_rev = value; }
        }

    }

    /// <summary>
    /// Root of the fallback parse; G3BComman reads only data from it.
    /// </summary>
    public class PaymentOfTax2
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
