/*
 * Same nesting as Cdnr: Cdnra groups a ctin with a list of Nt2, each Nt2 lists Itm8 entries, and
 * each Itm8 wraps one ItmDet8.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class ItmDet8
    {
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }
    public class Itm8
    {
        public ItmDet8 itm_det;
        public int num;
    }
    public class Nt2
    {
        /// <summary>
        /// Nt2 equals Nt plus ont_num and ont_dt, so each entry holds three number-and-date pairs.
        /// </summary>
        public string ont_num;
        public string ont_dt;
        public string nt_num ;
        public string nt_dt ;
        public string inum;
        public string idt ;
        public string ntty ;
        public string sply_ty ;
        public string rchrg;
        public double val ;
        public string flag;
        public List<Itm8> itms ;
    }
    public class Cdnra
    {
        public string ctin;
        public List<Nt2> nt;
    }
}
