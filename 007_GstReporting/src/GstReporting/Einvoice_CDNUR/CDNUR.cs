using System.Collections.Generic;

namespace GstReporting.Einvoice_CDNUR
{
    //List to store all Item details for the particular Cr./Dr. nt. details of unregitered person
    public class ItmDet
    {
        /// <summary>
        /// No attribute renames these properties, so each name is also the JSON key, and renaming
        /// one changes what is read and written.
        /// </summary>
        public double samt { get; set; }
        public double csamt { get; set; }
        public double rt { get; set; }
        public double txval { get; set; }
        public double camt { get; set; }
        public double iamt { get; set; }
    }

    /// <summary>
    /// Each namespace declares its own Itm, ItmDet and Root, so the namespace alone decides which
    /// shape is meant.
    /// </summary>
    public class Itm
    {
        public int num { get; set; }
     
        /// <summary>
        /// This stays null when the JSON item has no itm_det object, so check it before reading
        /// amounts.
        /// </summary>
        public ItmDet itm_det { get; set; }
    }


    //List to store all Cr./Dr. nt. details of unregitered person after validation.
    public class Cdnur
    {
        /// <summary>
        /// This stays null rather than empty when the JSON carries no itms array.
        /// </summary>
        public List<Itm> itms { get; set; }
        public double val { get; set; }
        public string irn { get; set; }

        public string einvstatus { get; set; }

        public string nt_num { get; set; }
        public string typ { get; set; }
        /// <summary>
        /// Dates are kept as the strings received and are never parsed here.
        /// </summary>
        public string irngendate { get; set; }
        public string nt_dt { get; set; }
        public string srctyp { get; set; }
        public string autodftdt { get; set; }
        public string ntty { get; set; }
        public string autodft { get; set; }
        public string chksum { get; set; }

    }

    public class Root
    {
        public List<Cdnur> cdnur { get; set; }
        public string fp { get; set; }
        public string gstin { get; set; }
    }
}
