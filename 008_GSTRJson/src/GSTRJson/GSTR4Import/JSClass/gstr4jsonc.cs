/*
 * Top-level record: four strings (gstin, fp, version, hash), then a list for each section type
 * except txos, which holds a single Txos rather than a list.
 */
using System.Collections.Generic;

namespace GSTRJson.GSTR4Import.JSClass
{
    public class gstr4jsonc
    {
        public string gstin ;
        public string fp ;
        public string version ;
        public string hash;
        public List<B2b> b2b;
        public List<B2ba> b2ba;
        public List<B2bur> b2bur;
        public List<B2bura> b2bura;
        public List<Imp> imp_s;
        public List<ImpSa> imp_sa;
        public List<Cdnr> cdnr;
        public List<Cdnra> cdnra;
        public JSClass.Txos txos;
        public List<JSClass.Txosa> txosa;
    }
}
