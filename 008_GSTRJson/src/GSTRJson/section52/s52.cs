/*
 * Nests Root, holding a list of SUPECOM14A, each with a Supeco that holds a list of Clttx amount
 * rows; no list is initialized, so each starts null until assigned.
 */
using System.Collections.Generic;
using System.Web;

namespace GSTRJson.section52
{
    public class Clttx
    {
        public string etin;
        public string tradeName;
        public double suppval;
        public double igst;
        public double cgst;
        public double sgst;
        public double cess;
    }

    public class Supeco
    {
        public List<Clttx> clttx;
    }

    public class SUPECOM14A
    {
        public Supeco supeco;
    }

    public class Root
    {
        public List<SUPECOM14A> SUPECOM_14A;
    }
}
