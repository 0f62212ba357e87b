/*
 * Export tree of data classes: Root holds a list of Exp, each Exp holds a list of Inv, and each
 * Inv holds its Itm list directly, without the num and ItmDet wrapper the B2B and CDNR trees use.
 */
using System.Collections.Generic;
namespace GstReporting.Einvoice_EXP
{
    //List to store all Item details for the particular Export invoice
    public class Itm
    {
        public double csamt { get; set; }
        public double rt { get; set; }       
        public double txval { get; set; }
        public double iamt { get; set; }

    }


    //List to store all Export invoice details after validation. 
    public class Inv {
        /// <summary>
        /// Itm here carries only csamt, rt, txval and iamt; samt and camt are absent.
        /// </summary>
        public List<Itm> itms { get; set; }
        public double val { get; set; }
        public string irn { get; set; }
        public string srctyp { get; set; }
        public string autodftdt { get; set; }
        public string einvstatus { get; set; }
        public string idt { get; set; }
        public string autodft { get; set; }
        public string irngendate { get; set; }
        public string inum { get; set; }
        public string chksum { get; set; }

    }

    public class Exp
    {
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<Inv> inv { get; set; }
        public string exp_typ { get; set; }
    }

    public class Root
    {
        public string fp { get; set; }
        public List<Exp> exp { get; set; }
        public string gstin { get; set; }
    }
}
