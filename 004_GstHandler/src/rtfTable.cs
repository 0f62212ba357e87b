/*
 * Subclasses the COfficeExt rtfTable, starting each table with an empty column list.
 */
namespace GstHandler
{
    using System.Collections.Generic;

    public class rtfTable : COfficeExt.Function.rtfTable
    {
        public rtfTable()
        {
            this.Column = new List<COfficeExt.Function.rtfTableCol>();
        }
    }
}
