/*
 * Describes a tax-liability ledger as plain data. RootObject_liability holds a gstin and tax_prd,
 * one amt_overdue summary and a list of Tr entries, and both the summary and each entry split
 * their figures across igst, cgst, sgst and cess components. amt_overdue and OpBal use the Igst,
 * Cgst, Sgst and Cess types, while Tr uses the look-alike Igst2 to Cess2 types. Each of these has
 * the same six decimals, tx, intr, pen, oth, fee and tot, yet they are distinct types and cannot
 * be swapped without copying members. No type computes anything; every total is stored exactly as
 * set.
 */
using System.Collections.Generic;

namespace LedgerJson_Taxliability
    {
    /// <summary>
    /// The backing fields _desc and _bal are public as well as the desc and bal properties, so
    /// outside code can read or write the same value through either name; making a field private
    /// changes what callers can reach.
    /// </summary>
    public class amt_overdue
        {
        public string _desc;
        public decimal _bal;

        public string desc { get { return _desc; } set { _desc = value; } }
        public decimal bal { get { return _bal; } set { _bal = value; } }
        /// <summary>
        /// The component objects are null until assigned, and bal is not derived from their tot
        /// values.
        /// </summary>
        public Igst igst;
        public Cgst cgst;
        public Sgst sgst;
        public Cess cess;
        }

    /// <summary>
    /// Like amt_overdue, this type exposes its backing fields publicly beside the properties.
    /// trans_cd is a string here, unlike the int tran_cd in the utilisation types, so any text is
    /// kept as given.
    /// </summary>
    public class Tr
        {
        public string _dt;
        public string _desc;
        public string _trans_cd;
        public decimal _bal;
        public string _tr_typ;
        public string _refNo;

        public string dt { get { return _dt; } set { _dt = value; } }
        public string desc { get { return _desc; } set { _desc = value; } }
        public string trans_cd { get { return _trans_cd; } set { _trans_cd = value; } }
        public decimal bal { get { return _bal; } set { _bal = value; } }
        public string tr_typ { get { return _tr_typ; } set { _tr_typ = value; } }
        public string refNo { get { return _refNo; } set { _refNo = value; } }
        /// <summary>
        /// These are typed as Igst2 to Cess2, so an Igst instance taken from amt_overdue cannot be
        /// assigned here; values have to be copied member by member.
        /// </summary>
        public Igst2 igst;
        public Cgst2 cgst;
        public Sgst2 sgst;
        public Cess2 cess;
        }

    /// <summary>
    /// One head's figures split across tx, intr, pen, oth and fee. tot is a separate stored value,
    /// so with tx 100 and intr 5 it stays 0 until a caller sets it to 105.
    /// </summary>
    public class Igst
        {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;

        public decimal tx { get { return _tx; } set { _tx = value; } }
        public decimal intr { get { return _intr; } set { _intr = value; } }
        public decimal pen { get { return _pen; } set { _pen = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal tot { get { return _tot; } set { _tot = value; } }
        }

    /// <summary>
    /// Same shape as Igst but a separate type per head, so code handling all four heads has to
    /// repeat itself or map between them.
    /// </summary>
    public class Cgst
        {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;

        public decimal tx { get { return _tx; } set { _tx = value; } }
        public decimal intr { get { return _intr; } set { _intr = value; } }
        public decimal pen { get { return _pen; } set { _pen = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal tot { get { return _tot; } set { _tot = value; } }
        }

    /// <summary>
    /// Identical members to Igst and Cgst; a member added to one head type must be added to each
    /// for the heads to stay aligned.
    /// </summary>
    public class Sgst
        {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;

        public decimal tx { get { return _tx; } set { _tx = value; } }
        public decimal intr { get { return _intr; } set { _intr = value; } }
        public decimal pen { get { return _pen; } set { _pen = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal tot { get { return _tot; } set { _tot = value; } }
        }

    /// <summary>
    /// Same six decimals as the other head types, all defaulting to zero.
    /// </summary>
    public class Cess
        {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;

        public decimal tx { get { return _tx; } set { _tx = value; } }
        public decimal intr { get { return _intr; } set { _intr = value; } }
        public decimal pen { get { return _pen; } set { _pen = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal tot { get { return _tot; } set { _tot = value; } }
        }

    /// <summary>
    /// Opening figure with op_tot stored beside the four components; its backing fields are public
    /// too, and op_tot is not summed from the components.
    /// </summary>
    public class OpBal
        {
        public string _desc;
        public decimal _op_tot;

        public string desc { get { return _desc; } set { _desc = value; } }
        public decimal op_tot { get { return _op_tot; } set { _op_tot = value; } }
        public Igst igst;
        public Cgst cgst;
        public Sgst sgst;
        public Cess cess;
        }

    /// <summary>
    /// Duplicates Igst member for member. A change to the shape of one has to be repeated here, or
    /// the summary and entry components stop matching.
    /// </summary>
    public class Igst2
        {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;

        public decimal tx { get { return _tx; } set { _tx = value; } }
        public decimal intr { get { return _intr; } set { _intr = value; } }
        public decimal pen { get { return _pen; } set { _pen = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal tot { get { return _tot; } set { _tot = value; } }
        }

    /// <summary>
    /// Mirrors Cgst for use inside Tr entries.
    /// </summary>
    public class Cgst2
        {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;

        public decimal tx { get { return _tx; } set { _tx = value; } }
        public decimal intr { get { return _intr; } set { _intr = value; } }
        public decimal pen { get { return _pen; } set { _pen = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal tot { get { return _tot; } set { _tot = value; } }
        }

    /// <summary>
    /// Mirrors Sgst for use inside Tr entries.
    /// </summary>
    public class Sgst2
        {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;

        public decimal tx { get { return _tx; } set { _tx = value; } }
        public decimal intr { get { return _intr; } set { _intr = value; } }
        public decimal pen { get { return _pen; } set { _pen = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal tot { get { return _tot; } set { _tot = value; } }
        }

    /// <summary>
    /// Mirrors Cess for use inside Tr entries.
    /// </summary>
    public class Cess2
        {
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;

        public decimal tx { get { return _tx; } set { _tx = value; } }
        public decimal intr { get { return _intr; } set { _intr = value; } }
        public decimal pen { get { return _pen; } set { _pen = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal tot { get { return _tot; } set { _tot = value; } }
        }

    /// <summary>
    /// gstin and tax_prd are properties over private fields, while amt_overdue and Tr are public
    /// fields that start null, so code reading Tr must handle a null list as well as an empty one.
    /// </summary>
    public class RootObject_liability
        {
        private string _gstin;
        private string _tax_prd;

        public amt_overdue amt_overdue;
        public List<Tr> Tr;

        public string gstin { get { return _gstin; } set { _gstin = value; } }
        public string tax_prd { get { return _tax_prd; } set { _tax_prd = value; } }
        }
    }
