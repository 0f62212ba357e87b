/*
 * Uses the same period-and-rows layout as the cash form but flattened. RootObject adds itc_type
 * beside gstin, tax_prd and ret_type and lists OpLiab periods. Each LiabDtl row carries one
 * decimal per tax head instead of nested component objects.
 */
using System.Collections.Generic;

namespace LedgerJson_UtilityITC
    {
    /// <summary>
    /// Holds only a tx amount per head, with no other components and no total, so a row with
    /// sgst_tx 10 and cgst_tx 10 sums to 20 only in caller code.
    /// </summary>
    public class LiabDtl
        {
        private int _liab_id;
        private int _tran_cd;
        private decimal _sgst_tx;
        private decimal _cgst_tx;
        private decimal _igst_tx;
        private decimal _cess_tx;

        public int liab_id { get { return _liab_id; } set { _liab_id = value; } }
        public int tran_cd { get { return _tran_cd; } set { _tran_cd = value; } }
        public decimal sgst_tx { get { return _sgst_tx; } set { _sgst_tx = value; } }
        public decimal cgst_tx { get { return _cgst_tx; } set { _cgst_tx = value; } }
        public decimal igst_tx { get { return _igst_tx; } set { _igst_tx = value; } }
        public decimal cess_tx { get { return _cess_tx; } set { _cess_tx = value; } }
        }

    public class OpLiab
        {
        private string _liab_prd;

        public List<LiabDtl> liab_dtls;
        public string liab_prd { get { return _liab_prd; } set { _liab_prd = value; } }
        }

    /// <summary>
    /// op_liab is a public field and starts null until assigned.
    /// </summary>
    public class RootObject
        {
        private string _gstin;
        private string _tax_prd;
        private string _ret_type;
        private string _itc_type;

        public List<OpLiab> op_liab;

        public string gstin { get { return _gstin; } set { _gstin = value; } }
        public string tax_prd { get { return _tax_prd; } set { _tax_prd = value; } }
        public string ret_type { get { return _ret_type; } set { _ret_type = value; } }
        public string itc_type { get { return _itc_type; } set { _itc_type = value; } }
        }
    }
