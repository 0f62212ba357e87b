/*
 * Mirrors the B2b nesting: B2ba groups a ctin with Inv2 entries, and Inv2 adds oinum and oidt to
 * the fields Inv has.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    /// <summary>
    /// Same fields as ItmDet yet a separate type, so moving values between them means copying each
    /// field.
    /// </summary>
    public class ItmDet2
    {
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }
    public class Itm2
    {
        public ItmDet2 itm_det;
        public int num;
    }
    public class Inv2
    {
        public string oinum;
        public string oidt;
        public string inum ;
        public string idt ;
        public double val ;
        public string pos ;
        public string rchrg ;
        public string inv_typ ;
        public string flag;
        public List<Itm2> itms ;
    }
    public class B2ba
    {
        public string ctin;
        public List<Inv2> inv;
    }
}
