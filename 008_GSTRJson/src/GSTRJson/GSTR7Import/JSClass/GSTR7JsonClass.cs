/*
 * Field shapes that Newtonsoft.Json fills from a GSTR-7 document by matching JSON keys to field
 * names. Absent amounts stay 0 and absent strings stay null, and the importer's checks rely on
 * those defaults.
 */
using System.Collections.Generic;
namespace GSTRJson.GSTR7Import.JSClass
{
    public class Td
    {
        public string gstin_ded;
        public double amt_ded;
        public double iamt;
        public double camt;
        public double samt;
        public string flag;

    }

    public class Tdsa
    {
        public string omonth;
        public string ogstin_ded;
        public double oamt_ded;
        public string gstin_ded;
        public double amt_ded;
        public double iamt;
        public double camt;
        public double samt;
        public string flag;
    }

    public class RootObject
    {
        public string gstin;
        public string fp;
        public List<Td> tds;

        public List<Tdsa> tdsa;
    }
}
