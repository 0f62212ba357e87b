// The GSTR-4X (annual return of a composition taxpayer) sections that Root4X in GSTR9.Root4X.cs
// names and that readGSTR4X (GSTR9.Import4XAnd8A.cs) and the 2020 import (GSTR9_2020.cs) read.
// Field names are the JSON keys, as the readers use them.
using System.Collections.Generic;

namespace GSTRJson
{
    public partial class GSTR9 : GSTR
    {
        public partial class GSTR4X
        {
            /// <summary>One rate line of a 4X section.</summary>
            public class Itm4X
            {
                public double txval;
                public double rt;
                public double iamt;
                public double camt;
                public double samt;
                public double csamt;
            }

            /// <summary>4A: inward supplies from registered suppliers, other than reverse charge.</summary>
            public class B2bor
            {
                public string ctin;
                public string pos;
                public List<Itm4X> itms;
            }

            /// <summary>4B: inward supplies from registered suppliers on reverse charge.</summary>
            public class B2br
            {
                public string ctin;
                public string pos;
                public List<Itm4X> itms;
            }

            /// <summary>4C: inward supplies from unregistered suppliers.</summary>
            public class B2bur
            {
                public string cpan;
                public string pos;
                public string rchrg;
                public string sply_ty;
                public List<Itm4X> itms;
            }

            /// <summary>4D: import of services.</summary>
            public class Imp
            {
                public string pos;
                public List<Itm4X> itms;
            }

            /// <summary>6: outward supplies, one line per rate.</summary>
            public class Outsupply
            {
                public double txval;
                public double rt;
                public double iamt;
                public double camt;
                public double samt;
                public double csamt;
            }

            /// <summary>TDS/TCS credit section; its figures are not read by this program.</summary>
            public class Tdstcs
            {
            }

            /// <summary>Quarterly summary section; its figures are not read by this program.</summary>
            public class Cmpsmry
            {
            }
        }
    }
}
