/*
 * Holds liability rows for cash use as plain data. RootObject names a gstin, ret_type and tax_prd
 * and holds a list of OpLiab. Each OpLiab gives a liab_prd and a list of LiabDtl rows, and each
 * row identifies a liability by integer liab_id and tran_cd. Each row splits its amount across
 * igst, cgst, sgst and cess objects that expose tx, intr, pen, fee and oth. There is no logic, and
 * lists and component objects are null until assigned.
 */
using System.Collections.Generic;

namespace LedgerJson_UtilityCash
    {
    /// <summary>
    /// This type exposes only tx, intr, pen, fee and oth and has no tot property, so any total must
    /// be worked out by the caller, e.g. tx 100 plus intr 2 gives 102.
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
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        }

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
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        }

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
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        }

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
        public decimal fee { get { return _fee; } set { _fee = value; } }
        public decimal oth { get { return _oth; } set { _oth = value; } }
        }

    /// <summary>
    /// liab_id and tran_cd are int, so they default to 0 when unset and can hold only numeric
    /// codes.
    /// </summary>
    public class LiabDtl
        {
        private int _liab_id;
        private int _tran_cd;

        public int liab_id { get { return _liab_id; } set { _liab_id = value; } }
        public int tran_cd { get { return _tran_cd; } set { _tran_cd = value; } }
        public Igst igst;
        public Cgst cgst;
        public Sgst sgst;
        public Cess cess;
        }

    /// <summary>
    /// Groups rows under one liab_prd string; the period is not parsed or validated.
    /// </summary>
    public class OpLiab
        {
        private string _liab_prd;

        public List<LiabDtl> liab_dtls;
        public string liab_prd { get { return _liab_prd; } set { _liab_prd = value; } }
        }

    /// <summary>
    /// Shares the name RootObject with the ITC ledger and ITC utilisation namespaces, so a file
    /// importing more than one of them must qualify the type.
    /// </summary>
    public class RootObject
        {
        private string _gstin;
        private string _ret_type;
        private string _tax_prd;

        public List<OpLiab> op_liab;

        public string gstin { get { return _gstin; } set { _gstin = value; } }
        public string ret_type { get { return _ret_type; } set { _ret_type = value; } }
        public string tax_prd { get { return _tax_prd; } set { _tax_prd = value; } }
        }
    }
