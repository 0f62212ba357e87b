/*
 * Adds oinum and oidt to the B2bur shape, keeping its flat layout with no ctin group and Itm4
 * entries each wrapping one ItmDet4.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class ItmDet4
    {
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }
    public class Itm4
    {
        public ItmDet4 itm_det;
        public int num;
    }
    public class B2bura
    {
        public string oinum;
        public string oidt;
        public string inum ;
        public string idt ;
        public double val ;
        public string pos ;
        public string sply_ty ;
        public string flag;
        /// <summary>
        /// Like the other lists here, null until assigned.
        /// </summary>
        public List<Itm4> itms ;
    }
}
