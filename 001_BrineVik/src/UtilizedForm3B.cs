/// <summary>
/// Holds decimal amounts in three independent sections, Itc, Cash and CashOther, each a nested
/// object whose properties lead to small classes of IGST, CGST, SGST and CESS amounts. It has no
/// logic: every property passes straight through to a private field with no validation, rounding or
/// totals, so negative values are stored as given. Object members start out null and amounts start
/// at zero, so a caller must create each section and sub-object before setting amounts. For
/// example, `new UtilizedForm3B { Itc = new ITC { CentralCredit = new Paid2 { IGST = 100m } } }`
/// reads back 100 from Itc.CentralCredit.IGST, while reading Cash.RCUtilized on that same object
/// throws a NullReferenceException.
/// </summary>
public class UtilizedForm3B
    {
        /// <summary>
        /// Null until assigned, and so are each of its four sub-objects inside ITC.
        /// </summary>
        public ITC Itc;
        public CASH Cash;
        public CASHOTHER CashOther;
        /// <summary>
        /// Each property has its own type with a different set of columns, so the four cannot be
        /// swapped or treated as one shape.
        /// </summary>
        public class ITC
        {
            private Paid1 _Paid_1;
            private Paid2 _Paid_2;
            private Paid3 _Paid_3;
            private Paid4 _Paid_4;

            /// <summary>
            /// The property name differs from its type and field names (Paid1, _Paid_1), so search
            /// by type when tracing its use.
            /// </summary>
            public Paid1 FullCredit
            {
                get => _Paid_1;
                set => _Paid_1 = value;
            }

            public Paid2 CentralCredit
            {
                get => _Paid_2;
                set => _Paid_2 = value;
            }

            public Paid3 StateCredit
            {
                get => _Paid_3;
                set => _Paid_3 = value;
            }

            public Paid4 CessCredit
            {
                get => _Paid_4;
                set => _Paid_4 = value;
            }
        }


        /// <summary>
        /// Three columns, IGST, CGST and SGST, used by FullCredit.
        /// </summary>
        public class Paid1
        {
            private decimal _IGST;
            private decimal _CGST;
            private decimal _SGST;

            public decimal IGST
            {
                get => _IGST;
                set => _IGST = value;
            }

            public decimal CGST
            {
                get => _CGST;
                set => _CGST = value;
            }

            public decimal SGST
            {
                get => _SGST;
                set => _SGST = value;
            }
        }

        /// <summary>
        /// Only IGST and CGST, with no SGST member, used by CentralCredit.
        /// </summary>
        public class Paid2
        {
            private decimal _IGST;
            private decimal _CGST;

            public decimal IGST
            {
                get => _IGST;
                set => _IGST = value;
            }

            public decimal CGST
            {
                get => _CGST;
                set => _CGST = value;
            }
        }

        /// <summary>
        /// Only IGST and SGST, with no CGST member, used by StateCredit.
        /// </summary>
        public class Paid3
        {
            private decimal _IGST;
            private decimal _SGST;

            public decimal IGST
            {
                get => _IGST;
                set => _IGST = value;
            }

            public decimal SGST
            {
                get => _SGST;
                set => _SGST = value;
            }
        }

        /// <summary>
        /// Only a CESS amount, used by CessCredit.
        /// </summary>
        public class Paid4
        {
            private decimal _CESS;

            public decimal CESS
            {
                get => _CESS;
                set => _CESS = value;
            }
        }

        /// <summary>
        /// Both sub-objects start out null and must be assigned separately before their amounts are
        /// set.
        /// </summary>
        public class CASH
        {
            private RCUtilized _RCUtilized;
            private OTUtilized _OTUtilized;

            public RCUtilized RCUtilized
            {
                get => _RCUtilized;
                set => _RCUtilized = value;
            }

            public OTUtilized OTUtilized
            {
                get => _OTUtilized;
                set => _OTUtilized = value;
            }
        }

        /// <summary>
        /// Has the same four members as OTUtilized, but it is a separate type, so one cannot be
        /// assigned where the other is expected.
        /// </summary>
        public class RCUtilized
        {
            private decimal _IGST;
            private decimal _CGST;
            private decimal _SGST;
            private decimal _CESS;

            public decimal IGST
            {
                get => _IGST;
                set => _IGST = value;
            }

            public decimal CGST
            {
                get => _CGST;
                set => _CGST = value;
            }

            public decimal SGST
            {
                get => _SGST;
                set => _SGST = value;
            }

            public decimal CESS
            {
                get => _CESS;
                set => _CESS = value;
            }
        }

        /// <summary>
        /// Changing this class's members does not change RCUtilized's, so the two can drift apart.
        /// </summary>
        public class OTUtilized
        {
            private decimal _IGST;
            private decimal _CGST;
            private decimal _SGST;
            private decimal _CESS;

            public decimal IGST
            {
                get => _IGST;
                set => _IGST = value;
            }

            public decimal CGST
            {
                get => _CGST;
                set => _CGST = value;
            }

            public decimal SGST
            {
                get => _SGST;
                set => _SGST = value;
            }

            public decimal CESS
            {
                get => _CESS;
                set => _CESS = value;
            }
        }

        /// <summary>
        /// Groups two sub-objects, each null until assigned, with different column sets.
        /// </summary>
        public class CASHOTHER
        {
            private IntUtilized _Int_Utilized;
            private FeeUtilized _Fee_Utilized;

            public IntUtilized Int_Utilized
            {
                get => _Int_Utilized;
                set => _Int_Utilized = value;
            }

            public FeeUtilized Fee_Utilized
            {
                get => _Fee_Utilized;
                set => _Fee_Utilized = value;
            }
        }

        /// <summary>
        /// Has all four columns, IGST, CGST, SGST and CESS, unlike FeeUtilized beside it.
        /// </summary>
        public class IntUtilized
        {
            private decimal _IGST;
            private decimal _CGST;
            private decimal _SGST;
            private decimal _CESS;

            public decimal IGST
            {
                get => _IGST;
                set => _IGST = value;
            }

            public decimal CGST
            {
                get => _CGST;
                set => _CGST = value;
            }

            public decimal SGST
            {
                get => _SGST;
                set => _SGST = value;
            }

            public decimal CESS
            {
                get => _CESS;
                set => _CESS = value;
            }
        }

        /// <summary>
        /// Only CGST and SGST: there is no IGST or CESS member here, so those amounts cannot be
        /// recorded in this section.
        /// </summary>
        public class FeeUtilized
        {
            private decimal _CGST;
            private decimal _SGST;

            public decimal CGST
            {
                get => _CGST;
                set => _CGST = value;
            }

            public decimal SGST
            {
                get => _SGST;
                set => _SGST = value;
            }
        }
    }
