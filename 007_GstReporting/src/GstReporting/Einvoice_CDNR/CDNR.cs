/*
 * Mirrors the B2B tree for notes: Root holds a list of Cdnr, each Cdnr holds a list of Nt, and
 * each Nt holds a list of Itm wrapping one ItmDet. The separate namespace keeps these ItmDet, Itm
 * and Root types distinct from same-named types elsewhere.
 */
using System.Collections.Generic;

namespace GstReporting.Einvoice_CDNR
{
    //List to store all Item details for the particular Cr./Dr. nt. details of registered person
    public class ItmDet
    {
        public double samt { get; set; }
        public double csamt { get; set; }
        public double rt { get; set; }
        public double txval { get; set; }
        public double camt { get; set; }
        public double iamt { get; set; }
    }

    public class Itm
    {
        public int num { get; set; }     
        public ItmDet itm_det { get; set; }
    }

    //List to store all Cr./Dr. nt. details of registered person after validation.
    public  class Nt
    {
        public List<Itm> itms { get; set; }
        public double val { get; set; }
        public string irn { get; set; }
        public string irngendate { get; set; }
        public string einvstatus { get; set; }

        /// <summary>
        /// Nt carries nt_num and nt_dt where Inv has inum and idt, and adds ntty; its other members
        /// match Inv.
        /// </summary>
        public string nt_num { get; set; }
        /// <summary>
        /// Kept as a string, so no date parsing or checking happens here.
        /// </summary>
        public string nt_dt { get; set; }   
        public string inv_typ { get; set; }
        public string pos { get; set; }
        public string srctyp { get; set; }
        public string autodftdt { get; set; }
        public string ntty { get; set; }
        public string rchrg { get; set; }
        public string autodft { get; set; }
        public string chksum { get; set; }
        public string errorMsg { get; set; }
        public string errorCd { get; set; }
    }

    public class Cdnr
    {
        /// <summary>
        /// Null until set; no constructor supplies an empty list.
        /// </summary>
        public List<Nt> nt { get; set; }
        public string ctin { get; set; }
        public string trdname { get; set; }
    }
    public class Root
    {
        public string fp { get; set; }
        public List<Cdnr> cdnr { get; set; }
        public string gstin { get; set; }
    }
}
