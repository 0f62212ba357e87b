/*
 * Declares Root4X, a data shape made only of fields and nested in GSTR9.GSTR4X. Its string fields,
 * lists of record types and two single objects are filled and read together as one document.
 */
namespace GSTRJson
{
    using GSTExtLib;
    using ImportExportLibrary;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI;

    public partial class GSTR9 : GSTR
    {
        #region Json Classes
        public partial class GSTR4X
        {
            public class Root4X
            {
                public string gstin;
                public string fp;
                /// <summary>
                /// Each list and object field starts as null until it is assigned, so code that
                /// reads it must check for null rather than expect an empty list.
                /// </summary>
                public List<B2bur> b2bur;
                public string leg_name;
                public string trade_name;
                public string fil_status;
                public string date_gn;
                public List<B2bor> b2bor;
                public List<B2br> b2br;
                public List<Imp> imps;
                public List<Outsupply> outsupply;
                public Tdstcs tdstcs;
                public Cmpsmry cmpsmry;
            }
        }
        #endregion
    }
}
