/*
 * Declares eight data classes, Sgst, Sgstbal, Cessbal, Cgst, Cess, Igst, Igstbal and Cgstbal, all
 * with the same six decimal amounts: tx, intr, pen, oth, fee and tot. They hold no logic; each
 * property only reads or writes its private backing field. A member that is never set stays at the
 * decimal default of 0. tot is stored as given rather than computed from the other five, so
 * nothing keeps it equal to their sum.
 */
using Newtonsoft.Json;

namespace GSTRJson.ledgerTaxliability_wotp
{
    #region OBJEC Sgst
    /// <summary>
    /// Sgst and Sgstbal have identical members but are separate types, so each can appear under its
    /// own name and a change to one class does not reach the other.
    /// </summary>
    public class Sgst
    {
        /// <summary>
        /// decimal keeps amounts exact in base ten, so values such as 0.1 add without the binary
        /// rounding a double would bring.
        /// </summary>
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;
        public decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        public decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        public decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        public decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        public decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        /// <summary>
        /// tot returns exactly what was last set. For example, tx 100 and fee 50 with tot never set
        /// still read tot as 0.
        /// </summary>
        public decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Same six members as Sgst. Values held here are independent of any Sgst instance.
    /// </summary>
    public class Sgstbal
    {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;
        public decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        public decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        public decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        public decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        public decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        public decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// No setter checks sign or range, so a negative amount is stored as given.
    /// </summary>
    public class Cessbal
    {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;
        public decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        public decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        public decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        public decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        public decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        public decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// The private fields have no access inside the class other than these property pairs, so every
    /// read and write goes through them.
    /// </summary>
    public class Cgst
    {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;
        public decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        public decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        public decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        public decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        public decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        public decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// A new instance starts with all six amounts at 0, so an object created without input reads as
    /// zero everywhere.
    /// </summary>
    public class Cess
    {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;
        public decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        public decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        public decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        public decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        public decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        public decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// When read by Json.NET with default settings, JSON keys map to these properties by name,
    /// ignoring case, so renaming a property changes which key fills it.
    /// </summary>
    public class Igst
    {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;
        public decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        public decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        public decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        public decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        public decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        public decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// As a class, an Igstbal is shared by reference: two holders of one instance see each other's
    /// changes to any amount.
    /// </summary>
    public class Igstbal
    {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;
        public decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        public decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        public decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        public decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        public decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        public decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }

    /// <summary>
    /// Same layout as Cgst, but neither type converts to the other, so moving values between them
    /// is done member by member.
    /// </summary>
    public class Cgstbal
    {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;
        public decimal tx
        {
            get { return _tx; }
            set { _tx = value; }
        }
        public decimal intr
        {
            get { return _intr; }
            set { _intr = value; }
        }
        public decimal pen
        {
            get { return _pen; }
            set { _pen = value; }
        }
        public decimal oth
        {
            get { return _oth; }
            set { _oth = value; }
        }
        public decimal fee
        {
            get { return _fee; }
            set { _fee = value; }
        }
        public decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }
    }
    #endregion
}
