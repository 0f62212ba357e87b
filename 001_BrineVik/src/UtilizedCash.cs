/// <summary>
/// Holds four groups of decimal amounts as public fields of nested classes, each group split into
/// IGST, CGST, SGST and CESS. Each amount starts at 0 and is read and written through plain
/// properties, with no computation here.
/// </summary>
public class UtilizedCash
{
    /// <summary>
    /// None of the four fields is created here, so each stays null until a caller assigns an
    /// instance; reading an amount before then throws NullReferenceException.
    /// </summary>
    public OpBalUSED OpBal_USED;
    public DepoUSED Depo_USED;
    public RCUtilized RC_Utilized;
    public OTUtilized OT_Utilized;

    /// <summary>
    /// The four nested classes have identical members but are separate types, so an instance of one
    /// cannot be assigned to a field of another.
    /// </summary>
    public class OpBalUSED
    {
        private decimal _IGST = 0;
        public decimal IGST { get { return _IGST; } set { _IGST = value; } }

        private decimal   _CGST= 0;
        public decimal CGST { get { return _CGST; } set { _CGST = value; } }
        private decimal _SGST = 0;
        public decimal SGST { get { return _SGST; } set { _SGST = value; } }
        private decimal _CESS = 0;
        public decimal CESS { get { return _CESS; } set { _CESS = value; } }
    }

    public class DepoUSED
    {
        private decimal _IGST = 0;
        public decimal IGST { get { return _IGST; } set { _IGST = value; } }

        private decimal _CGST = 0;
        public decimal CGST { get { return _CGST; } set { _CGST = value; } }
        private decimal _SGST = 0;
        public decimal SGST { get { return _SGST; } set { _SGST = value; } }
        private decimal _CESS = 0;
        public decimal CESS { get { return _CESS; } set { _CESS = value; } }
    }

    public class RCUtilized
    {
        private decimal _IGST = 0;
        public decimal IGST { get { return _IGST; } set { _IGST = value; } }

        private decimal _CGST = 0;
        public decimal CGST { get { return _CGST; } set { _CGST = value; } }
        private decimal _SGST = 0;
        public decimal SGST { get { return _SGST; } set { _SGST = value; } }
        private decimal _CESS = 0;
        public decimal CESS { get { return _CESS; } set { _CESS = value; } }
    }

    public class OTUtilized
    {
        private decimal _IGST = 0;
        public decimal IGST { get { return _IGST; } set { _IGST = value; } }

        private decimal _CGST = 0;
        public decimal CGST { get { return _CGST; } set { _CGST = value; } }
        private decimal _SGST = 0;
        public decimal SGST { get { return _SGST; } set { _SGST = value; } }
        private decimal _CESS = 0;
        public decimal CESS { get { return _CESS; } set { _CESS = value; } }
    }
}
