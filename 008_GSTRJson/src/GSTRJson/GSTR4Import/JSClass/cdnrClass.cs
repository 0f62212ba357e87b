/*
 * Three-level record: Cdnr groups a ctin with a list of Nt, each Nt lists Itm7 entries, and each
 * Itm7 wraps one ItmDet7.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class ItmDet7
    {
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }
    public class Itm7
    {
        public ItmDet7 itm_det;
        public int num;
    }
    public class Nt
    {
        public string nt_num ;
        public string nt_dt ;
        /// <summary>
        /// Beside nt_num and nt_dt, each Nt also carries an inum and idt pair.
        /// </summary>
        public string inum;
        public string idt ;
        public string ntty ;
        public string sply_ty ;
        public string rchrg;
        public double val ;
        public string flag;
        public List<Itm7> itms ;
    }
    public class Cdnr
    {
        public string ctin;
        public List<Nt> nt;
    }
}
