/*
 * Plain public-field records nesting three deep: B2b groups a ctin with Inv entries, each Inv
 * lists Itm entries, and each Itm wraps one ItmDet.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class ItmDet
    {
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }
    public class Itm
    {
        public ItmDet itm_det;
        public int num;
    }
    public class Inv
    {
        public string inum ;
        public string idt ;
        public double val ;
        public string pos ;
        public string rchrg ;
        public string inv_typ ;
        public string flag;
        /// <summary>
        /// Stays null until assigned, as no field here has an initializer.
        /// </summary>
        public List<Itm> itms ;
    }
    public class B2b
    {
        public string ctin;
        public List<Inv> inv;
    }
}
