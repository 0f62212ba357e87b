/*
 * Plain holders for tax-paid data: TaxPaidA groups a TaxPay record with arrays of CashPaid and
 * CreditPaid entries, each entry keyed by debitno.
 */
namespace GSTRJson
{
    public class TaxPaidA
    {
        public TaxPay txpay;
        public CashPaid[] pdcash;
        public CreditPaid[] pdcr;
    }

    public class TaxPay
    {
        public decimal i_py;
        public decimal c_py;
        public decimal s_py;
        public decimal cs_py;
    }

    public class CashPaid
    {
        public string debitno;

        public decimal ipd;

        public decimal cpd;

        public decimal spd;

        public decimal cspd;
    }
    public class CreditPaid
    {
        public string debitno;

        public decimal i_pdi;
        public decimal i_pdc;
        public decimal i_ds;
        /// <summary>
        /// Write-only: setting i_pds stores into i_ds, so both names fill one field.
        /// </summary>
        public decimal i_pds { set { i_ds = value; } }

        public decimal c_pdi;
        public decimal c_pdc;

        public decimal s_pdi;
        public decimal s_pds;

        public decimal cs_pdcs;
    }
}
