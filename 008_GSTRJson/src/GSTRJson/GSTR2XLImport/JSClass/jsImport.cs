/*
 * Holds the shapes that Newtonsoft.Json fills from the GSTR-2 JSON. RootObject carries the GSTIN,
 * the return period fp, a list of invoice lines (Vch) and a list of credit and debit note lines
 * (Note). Every field is a string, so amounts, rates and dates arrive as text and Import converts
 * them with checkDec and Convert.ToDateTime. Field names have to match the JSON keys for values to
 * be filled.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Web;
using EvraNia.CommFunctions;
using GSTRJson.GSTR2XLImport.JSClass;
namespace GSTRJson.GSTR2XLImport.JSClass
{
    /// <summary>
    /// One invoice line. Lines with the same ctin, inum and cname are staged as one invoice.
    /// </summary>
    public class Vch
    {
        public string cname;//13/12/2017
        public string ctin;
        public string state;//13/12/2017
        public string pos;
        public string inum;
        public string idt;
        public string val;
        public string code;
        public string desc;
        public string txval;
        public string qty;
        public string unit;
        public string irt;
        public string iamt;
        public string crt;
        public string camt;
        public string srt;
        public string samt;
        public string csrt;
        public string csamt;
        public string rchrg;
        public string itc;
        public string itciamt;
        public string itccamt;
        public string itcsamt;
        public string itccsamt;
        public string portcd;//13/12/2017
        public string dealer;//13/12/2017
        public string ty;//13/12/2017
        public string itctallyiamt;
        public string itctallycamt;
        public string itctallysamt;
        public string itctallycsamt;
    }



    /// <summary>
    /// One note line, grouped by ctin, ntnum and cname. ntty "C" marks a credit note, and any other
    /// value a debit note.
    /// </summary>
    public class Note
    {
        public string cname;
        public string ctin;
        public string state;
        public string pos;
        public string ntty;
        public string ntnum;
        public string ntdt;
        public string rsn;
        public string code;
        public string desc;
        public string qty;
        public string unit;
        /// <summary>
        /// The @ prefix lets the keyword ref serve as a field name for the JSON key ref. Its value
        /// is staged as DN_invNo.
        /// </summary>
        public string @ref;
        public string refdt;
        public string val;
        public string irt;
        public string iamt;
        public string crt;
        public string camt;
        public string srt;
        public string samt;
        public string csrt;
        public string csamt;
        public string rchrg;
        public string pregst;//13/12/2017
        public string itctallyiamt;
        public string itctallycamt;
        public string itctallysamt;
        public string itctallycsamt;
    }

    #region RootObject
    public class RootObject
    {
        public string gstin;
        /// <summary>
        /// Month then year, such as "032018". Import pads a five-character value with a leading
        /// zero.
        /// </summary>
        public string fp;
        /// <summary>
        /// Either list may be absent, and Import skips a null list.
        /// </summary>
        public List<Vch> vch;
        public List<Note> note;
    }
    #endregion
}
