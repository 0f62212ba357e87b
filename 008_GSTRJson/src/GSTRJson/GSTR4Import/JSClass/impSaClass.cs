/*
 * Imp shape plus oinum and oidt: each ImpSa lists Itm6 entries, each wrapping one ItmDet6.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class ItmDet6
    {
        public double rt;
        public double txval;
        public double iamt;
       
        /// <summary>
        /// As in ItmDet5, camt and samt are absent here.
        /// </summary>
        public double csamt;
    }
    public class Itm6
    {
        public ItmDet6 itm_det;
        public int num;
    }
    public class ImpSa
    {
        public string oinum;
        public string oidt;
        public string inum ;
        public string idt ;
        public double val ;
        public string pos ;
       
        public string flag;
        public List<Itm6> itms;
    }
}
