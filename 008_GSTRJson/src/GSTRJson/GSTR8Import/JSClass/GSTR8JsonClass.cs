/*
 * Field shapes that Newtonsoft.Json fills from a GSTR-8 document by matching JSON keys to field
 * names. RootObject holds the collector's gstin and fp plus the tcs and tcsa lists. Absent amounts
 * stay 0 and absent strings stay null, and the importer's checks rely on those defaults.
 */
using System.Collections.Generic;
namespace GSTRJson.GSTR8Import.JSClass
{
    public class Tc
    {
        public string stin;
        public double amt;
        public double supR;
        public double retsupR;

        public double supU;
        public double retsupU;
        public double iamt;
        public double camt;
        public double samt;
        public string flag;
    }

    public class Tcsa
    {
        public string ofp;


        public string ostin;
        public double amt;
        public string stin;
        public double supR;
        public double retsupR;
        public double supU;
        public double retsupU;
        public double iamt;
        public double camt;
        public double samt;
        public string flag;
    }

    public class RootObject
    {
        public string gstin;
        public string fp;
        public List<Tc> tcs;
        public List<Tcsa> tcsa;
    }
}
