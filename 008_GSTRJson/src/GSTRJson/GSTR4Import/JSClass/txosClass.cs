/*
 * Txos lists Itm9 rows that carry their fields directly, with no itm_det wrapper or num.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class Itm9
    {
        public double rt;
        public double trnovr;
        public double camt;
        public double samt;
    }
    public class Txos
    {
        public List<Itm9> itms;
    }
}
