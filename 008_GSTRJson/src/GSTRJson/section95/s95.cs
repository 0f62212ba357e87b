/*
 * Same shape as the section52 classes, with Paytx rows under paytx; Supeco and Root repeat names
 * from that namespace, so code using both must qualify them.
 */
using System.Collections.Generic;
using System.Web;

namespace GSTRJson.section95
{
    public class Paytx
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
        public List<Paytx> paytx;
    }

    public class SUPECOM14B
    {
        public Supeco supeco;
    }

    public class Root
    {
        public List<SUPECOM14B> SUPECOM_14B;
    }
}
