/*
 * Subclasses the COfficeExt rtfPage, starting each page with an empty table list.
 */
namespace GstHandler
{
    using System.Collections.Generic;

    public class rtfPage : COfficeExt.Function.rtfPage
    {
        public rtfPage()
        {
            this.tblStrucher = new List<COfficeExt.Function.rtfTable>();
        }
    }
}
