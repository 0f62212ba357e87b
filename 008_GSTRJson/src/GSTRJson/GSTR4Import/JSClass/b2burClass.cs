/*
 * Two-level record: a B2bur has no ctin or enclosing group and lists Itm3 entries directly, each
 * wrapping one ItmDet3.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class ItmDet3
    {
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }
    public class Itm3
    {
        public ItmDet3 itm_det;
        public int num;
    }
    public class B2bur
    {
        public string inum ;
        public string idt ;
        public double val ;
        public string pos ;
        /// <summary>
        /// Stands where Inv has rchrg and inv_typ; B2bur carries neither.
        /// </summary>
        public string sply_ty ;
        public string flag;
        public List<Itm3> itms ;
    }
}
