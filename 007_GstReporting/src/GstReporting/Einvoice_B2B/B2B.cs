/*
 * Plain data classes with public get/set properties and no behaviour, nested as one tree: Root
 * holds a list of B2b entries, each B2b holds a list of Inv, each Inv holds a list of Itm, and
 * each Itm wraps one ItmDet. Nothing here checks or fills any values.
 */
using System.Collections.Generic;

namespace GstReporting.Einvoice_B2B
{
    //List to store all Item details for the particular invoice of registered person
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
       
        /// <summary>
        /// Stays null until assigned, since no constructor creates it.
        /// </summary>
        public ItmDet itm_det { get; set; }
    }


    //List to store all invoice details for the particular customers(registered of B2B) after validation. 
    public class Inv
    {
        /// <summary>
        /// Lists like this start as null, not empty, so code walking the tree must check before
        /// iterating.
        /// </summary>
        public List<Itm> itms { get; set; }
        public double val { get; set; }
        public string irn { get; set; }
        public string irngendate { get; set; }
        public string einvstatus { get; set; }

        public string inum { get; set; }
       
        public string inv_typ { get; set; }
        public string pos { get; set; }
        public string srctyp { get; set; }
        public string autodftdt { get; set; }       
        /// <summary>
        /// Held as plain text; these classes enforce no date format.
        /// </summary>
        public string idt { get; set; }
        public string rchrg { get; set; }
        public string autodft { get; set; }
        public string chksum { get; set; }

        public string errorMsg { get; set; }
        public string errorCd { get; set; }

    }

    public class B2b
    {
        public List<Inv> inv { get; set; }
        public string ctin { get; set; }
        public string trdname { get; set; }
    }

    public class Root
    {
        public List<B2b> b2b { get; set; }
        public string fp { get; set; }
        public string gstin { get; set; }
    }
}
