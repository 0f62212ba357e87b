/*
 * Txosa is Txos plus flag and omon strings; its Itm10 rows match Itm9 field for field.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class Itm10
    {
        public double rt;
        public double trnovr;
        public double camt;
        public double samt;
    }
    public class Txosa
    {
        public string flag;
        public List<Itm10> itms;
        public string omon;
    }
}
