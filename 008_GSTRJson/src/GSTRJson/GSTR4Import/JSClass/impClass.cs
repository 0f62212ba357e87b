/*
 * Two-level record: each Imp lists Itm5 entries, each wrapping one ItmDet5, with no ctin grouping
 * above it.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class ItmDet5
    {
        public double rt;
        public double txval;
        public double iamt;
       
        /// <summary>
        /// ItmDet5 has no camt or samt, unlike ItmDet.
        /// </summary>
        public double csamt;
    }
    public class Itm5
    {
        public ItmDet5 itm_det;
        public int num;
    }
    public class Imp
    {
        public string inum ;
        public string idt ;
        public double val ;
        public string pos ;
       
        public string flag;
        public List<Itm5> itms;
    }
}
