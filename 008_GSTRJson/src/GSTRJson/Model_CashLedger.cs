/*
 * Data classes that Newtonsoft.Json fills from cash-ledger JSON. Sixteen classes carry the same
 * six decimal amounts, tx, intr, pen, oth, fee and tot, each a property over a private field with
 * no logic. OpBal and ClBal each add desc, tot_rng_bal and four public fields holding IGST, CGST,
 * SGST and cess blocks. OpBal's blocks use the unsuffixed bal classes and ClBal's use the bal2
 * classes. Ledger_Cash reads blocks named igstbal, cgstbal, sgstbal and cessbal with these same
 * property names and copies every amount into its own fields before saving.
 */
namespace GSTRJson
{
    /// <summary>
    /// IGST amounts of the opening balance, held in OpBal.igstbal. The setters only assign, so
    /// negative or oversized figures pass through unchecked, and tot is stored as received rather
    /// than summed: {"tx":100,"intr":5,"tot":105} leaves tx 100, intr 5, pen, oth and fee 0, and
    /// tot 105.
    /// </summary>
    public class Igstbal
    {
        /// <summary>
        /// Decimal backing fields start at 0. A key absent from the JSON, or a null one under
        /// Ledger_Cash's NullValueHandling.Ignore, therefore reads back as 0 and looks the same as
        /// an explicit zero.
        /// </summary>
        private decimal _tx;
        private decimal _intr;
        private decimal _pen;
        private decimal _oth;
        private decimal _fee;
        private decimal _tot;
        /// <summary>
        /// Names match the JSON keys. Ledger_Cash copies tx, intr, pen, fee, oth and tot of an
        /// igstbal block into IGST_tax, IGST_intrest, IGST_Panelty, IGST_Fees, IGST_Other and
        /// IGST_Total.
        /// </summary>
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
        /// Nothing here ties tot to the other five; if the JSON total differs from their sum, both
        /// figures are kept as given.
        /// </summary>
        public decimal tot
        {
            get { return _tot; }
            set { _tot = value; }
        }

    }

    /// <summary>
    /// CGST amounts of the opening balance, held in OpBal.cgstbal, with the same six members as
    /// Igstbal. The private fields are declared oth before fee, but order plays no part, since
    /// Newtonsoft.Json matches each JSON key to a property by name.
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

    /// <summary>
    /// SGST amounts of the opening balance, held in OpBal.sgstbal. JSON keys other than the six
    /// property names are skipped under Newtonsoft.Json's default missing-member handling, which
    /// Ledger_Cash's settings leave unchanged.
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
    /// Cess amounts of the opening balance, held in OpBal.cessbal, and read into the Cess_ fields
    /// of Ledger_Cash. Members can be set one at a time after construction, so a partly filled
    /// instance is valid and unset amounts stay 0.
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
    /// Opening-balance section: four head blocks plus a description and a running balance. The
    /// blocks are public fields, which Newtonsoft.Json fills just as it fills properties; a block
    /// whose key is absent stays null. tot_rng_bal is a single figure for the whole section,
    /// separate from the four tot values, and nothing here checks one against the others.
    /// </summary>
    public class OpBal
    {
        private string _desc;
        private decimal _tot_rng_bal;

        public Igstbal igstbal;
        public Cgstbal cgstbal;
        public Sgstbal sgstbal;
        public Cessbal cessbal;

        /// <summary>
        /// Free text from the JSON. Ledger_Cash saves its opening row with the literal text
        /// "Opening Balance", whatever this holds.
        /// </summary>
        public string desc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        public decimal tot_rng_bal
        {
            get { return _tot_rng_bal; }
            set { _tot_rng_bal = value; }
        }
    }

    /// <summary>
    /// IGST amounts of the closing balance, held in ClBal.igstbal. It has the same members as
    /// Igstbal but is a separate type, so an opening block cannot be assigned to a closing field.
    /// Amounts must be copied property by property, as Ledger_Cash does through its own fields.
    /// </summary>
    public class Igstbal2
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
    /// CGST amounts of the closing balance, held in ClBal.cgstbal. The field carries the same
    /// cgstbal name as in OpBal, so the JSON keys inside both blocks are identical.
    /// </summary>
    public class Cgstbal2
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
    /// SGST amounts of the closing balance, held in ClBal.sgstbal. Ledger_Cash reads the closing
    /// sgstbal block into the same SGST_ fields used for the opening row, after that row is saved.
    /// </summary>
    public class Sgstbal2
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
    /// Cess amounts of the closing balance, held in ClBal.cessbal; the six members behave exactly
    /// as in Cessbal.
    /// </summary>
    public class Cessbal2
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
    /// Closing-balance section, shaped like OpBal but built from the bal2 classes. Its member names
    /// (igstbal, cgstbal, sgstbal, cessbal, desc, tot_rng_bal) match OpBal's, so the same section
    /// text deserializes into either class.
    /// </summary>
    public class ClBal
    {
        private string _desc;
        private decimal _tot_rng_bal;

        public Igstbal2 igstbal;
        public Cgstbal2 cgstbal;
        public Sgstbal2 sgstbal;
        public Cessbal2 cessbal;

        /// <summary>
        /// As with OpBal.desc, the closing row is saved under a literal label, "Closing Balance",
        /// whatever this holds.
        /// </summary>
        public string desc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        /// <summary>
        /// Closing running balance; a missing key gives 0, which is then saved like any other
        /// figure.
        /// </summary>
        public decimal tot_rng_bal
        {
            get { return _tot_rng_bal; }
            set { _tot_rng_bal = value; }
        }
    }

    /// <summary>
    /// IGST amounts for a single entry rather than a balance. The keys are the same six as in the
    /// balance blocks, so one JSON object deserializes equally into Igst, Igstbal, Igstbal2 or
    /// Igstbal3.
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
    /// CGST amounts for a single entry. A fresh instance starts with all six amounts at 0, and tot
    /// is not derived from the others.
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
    /// SGST amounts for a single entry, with the same six decimal members and plain get and set.
    /// </summary>
    public class Sgst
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
    /// Cess amounts for a single entry. Its member names match what Ledger_Cash reads on a cess
    /// block: tx, intr, pen, fee, oth and tot.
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
    /// A third IGST class with the same six members. It is not interchangeable with Igstbal or
    /// Igstbal2 at compile time, even though their JSON shape is identical.
    /// </summary>
    public class Igstbal3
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
    /// Third CGST variant, with the same members as Cgstbal and Cgstbal2; values are stored exactly
    /// as set, with no rounding.
    /// </summary>
    public class Cgstbal3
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
    /// Third SGST variant; like the others, a missing key leaves its amount at 0.
    /// </summary>
    public class Sgstbal3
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
    /// Third cess variant, with members identical to Cessbal and Cessbal2, each a plain decimal
    /// with no checks.
    /// </summary>
    public class Cessbal3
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
}
